// PLACEHOLDER: replaced by the real folder row.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    public class DirectoryTargetConfigurationControl : UserControl, IDirectoryTargetView
    {
        public DirectoryTargetConfigurationControl(IConfigurationManager configurationManager, DirectoryTargetConfig config, IWoodStoreDatabaseConfiguration woodStoreDatabaseConfiguration) { }
        public event EventHandler OpenSelectDirectoryDialog;
        public event EventHandler RemoveDirectoryTargetView;
        public event EventHandler ValidateDirectory;
        public event EventHandler SelectTarget;
        public event EventHandler SelectTargetAction;
        public event EventHandler SelectAfterUploadAction;
        public event EventHandler SelectFeedbackWorkplace;
        public event EventHandler SelectFeedbackPpsBarcodeIdColumn;
        public event EventHandler SelectImportTemplate;
        public event EventHandler SelectImportMachine;
        public event EventHandler SelectImportParameters;
        public event EventHandler SelectMmImportParameters;
        public void InitializeDirectoryTargetConfigurationControl(ICollection<TargetEntry> targetEntries) { }
        public void ShowDirectoryWarning(string text) { }
        public void RemoveDirectoryWarning() { }
        public void RemoveControl() { }
    }
}
