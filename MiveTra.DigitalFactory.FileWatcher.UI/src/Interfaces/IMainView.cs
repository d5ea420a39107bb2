/*
 * Declares what the main window offers its presenter. The window reports clicks, a typed token and
 * log refreshes as events. The presenter drives it back through token errors, tray state, start
 * and action buttons, notifications and the log grid.
 */
using System;
using System.Collections.Generic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    /// <summary>
    /// The main window as MainPresenter drives it.
    /// </summary>
    public interface IMainView
    {
        /// <summary>
        /// Raised with the typed token as sender.
        /// </summary>
        event EventHandler ValidateAccessToken;

        event EventHandler ClickStartStop;

        event EventHandler ClickTokenSettings;

        event EventHandler ClickAddDirectoryConfig;

        event EventHandler ClickTrayOrBalloonTip;

        event EventHandler UpdateLogs;

        event EventHandler ClickShowAbout;

        event EventHandler ClickShowSettings;

        event EventHandler ClickHelpConfigure;

        /// <summary>
        /// The About, Settings and directory child controls are handed in as concrete Forms types
        /// rather than interfaces, so any implementation must accept those controls.
        /// </summary>
        void AddAboutView(AboutControl aboutView);

        void AddSettingsView(SettingsControl settingsView);

        void AddDirectoryConfigView(DirectoryTargetConfigurationControl view);

        void SetAccessToken(string token);

        void ShowTokenError();

        void RemoveTokenError();

        void SetTrayStatus(ApplicationState state);

        void ActivateStartButton(bool enabled);

        void UpdateActionButtons(string label, bool running);

        void ReadDataFromInputs();

        void ShowErrorNotification(string title, string text);

        void FillLogDataGrid(List<ImportStatusEntry> entries);

        void HideLogTable();

        void MinimizeView();
    }
}
