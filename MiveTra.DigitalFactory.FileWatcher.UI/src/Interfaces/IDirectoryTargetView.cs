/*
 * Declares the contract between one folder row and its presenter. The row raises one event per
 * user step, from picking and validating a folder through target, actions, feedback and import
 * settings. The presenter answers by filling the row's choices from target entries, showing or
 * clearing a folder warning, enabling the row, or removing it.
 */
using System;
using System.Collections.Generic;
using MiveTra.DigitalFactory.FileWatcher.Model;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    /// <summary>
    /// One folder row as DirectoryTargetPresenter drives it; each event carries the chosen value as
    /// sender.
    /// </summary>
    public interface IDirectoryTargetView
    {
        event EventHandler OpenSelectDirectoryDialog;

        event EventHandler RemoveDirectoryTargetView;

        event EventHandler ValidateDirectory;

        event EventHandler SelectTarget;

        event EventHandler SelectTargetAction;

        event EventHandler SelectAfterUploadAction;

        event EventHandler SelectFeedbackWorkplace;

        event EventHandler SelectFeedbackPpsBarcodeIdColumn;

        event EventHandler SelectImportTemplate;

        event EventHandler SelectImportMachine;

        event EventHandler SelectImportParameters;

        event EventHandler SelectMmImportParameters;

        bool Enabled { get; set; }

        void InitializeDirectoryTargetConfigurationControl(ICollection<TargetEntry> targetEntries);

        void ShowDirectoryWarning(string text);

        void RemoveDirectoryWarning();

        void RemoveControl();
    }
}
