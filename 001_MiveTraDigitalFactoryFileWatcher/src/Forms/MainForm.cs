// PLACEHOLDER: replaced by the real main window.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MiveTra.DigitalFactory.FileWatcher.Model;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    public class MainForm : Form, IMainView
    {
        public MainForm(GlobalMouseHandler mouseHandler) { }
        public event EventHandler ValidateAccessToken;
        public event EventHandler ClickStartStop;
        public event EventHandler ClickTokenSettings;
        public event EventHandler ClickAddDirectoryConfig;
        public event EventHandler ClickTrayOrBalloonTip;
        public event EventHandler UpdateLogs;
        public event EventHandler ClickShowAbout;
        public event EventHandler ClickShowSettings;
        public event EventHandler ClickHelpConfigure;
        public void AddAboutView(AboutControl aboutView) => throw new NotImplementedException();
        public void AddSettingsView(SettingsControl settingsView) => throw new NotImplementedException();
        public void AddDirectoryConfigView(DirectoryTargetConfigurationControl view) => throw new NotImplementedException();
        public void SetAccessToken(string token) => throw new NotImplementedException();
        public void ShowTokenError() => throw new NotImplementedException();
        public void RemoveTokenError() => throw new NotImplementedException();
        public void SetTrayStatus(ApplicationState state) => throw new NotImplementedException();
        public void ActivateStartButton(bool enabled) => throw new NotImplementedException();
        public void UpdateActionButtons(string label, bool running) => throw new NotImplementedException();
        public void ReadDataFromInputs() => throw new NotImplementedException();
        public void ShowErrorNotification(string title, string text) => throw new NotImplementedException();
        public void FillLogDataGrid(List<ImportStatusEntry> entries) => throw new NotImplementedException();
        public void HideLogTable() => throw new NotImplementedException();
        public void MinimizeView() => throw new NotImplementedException();
    }
}
