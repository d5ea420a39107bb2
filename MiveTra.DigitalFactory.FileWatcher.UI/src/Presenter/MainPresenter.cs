/*
 * Coordinates the main window. It builds the about, settings and per-folder row presenters,
 * validates the access token to learn which upload targets it grants, and starts or stops
 * directory watching and storage import. Two kinds of state are shared across handlers:
 * _AvailableTargets, which is pushed into every row presenter, and four flags that UpdateStatus
 * turns into a tray state. View events drive token checks, start/stop, new rows and log refreshes,
 * while the notification provider's error events are subscribed only while running. Row presenters
 * are keyed by config Id, so each config needs a presenter before any loop indexes the dictionary.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Resources;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Presenter
{
    public class MainPresenter : IMainPresenter
    {
        private readonly PresenterViewFactory _PresenterFactory;
        private readonly IWatcherNotificationProvider _NotificationProvider;
        private readonly IConfigurationManager _ConfigurationManager;
        private readonly IWoodStoreDatabaseConfiguration _WoodStoreDatabaseConfiguration;

        private readonly IMainView _MainView;
        private readonly IPresenter _AboutPresenter;
        private readonly IPresenter _SettingsPresenter;
        private readonly IApplicationLogic _ApplicationLogic;

        /// <summary>
        /// Keyed by DirectoryTargetConfig.Id. The loops over the configuration's
        /// DirectoryTargetConfigs index this directly, so a config without an entry would throw
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<string, IDirectoryTargetPresenter> _DirectoryTargetPresenters = new Dictionary<string, IDirectoryTargetPresenter>();
        /// <summary>
        /// Holds the targets the current token grants. It is replaced on successful validation and
        /// cleared in place on failure, and it starts empty, so rows offer no targets until a token
        /// validates.
        /// </summary>
        private ICollection<TargetEntry> _AvailableTargets = new List<TargetEntry>();

        /// <summary>
        /// These flags are the inputs to UpdateStatus. ResetStatus clears the error and info flags
        /// when the user clicks the tray icon or balloon tip.
        /// </summary>
        private bool _IsRunning;
        private bool _ErrorHasOccurred;
        private bool _IsShowingInfo;
        private bool _AuthenticationHasFailed;

        /// <summary>
        /// The about and settings views are added before any folder row, because InitializeView
        /// adds the rows synchronously up to its first await. isAutostarted minimizes the window
        /// and lets InitializeView start watching on its own.
        /// </summary>
        public MainPresenter(IMainView view, IConfigurationManager configurationManager, IApplicationLogic applicationLogic, PresenterViewFactory presenterViewFactory, IWatcherNotificationProvider notificationProvider, IWoodStoreDatabaseConfiguration woodStoreDatabaseConfiguration, LegalSettings legal, bool isAutostarted = false)
        {
            _MainView = view;
            _ConfigurationManager = configurationManager;
            _ApplicationLogic = applicationLogic;
            _PresenterFactory = presenterViewFactory;
            _NotificationProvider = notificationProvider;
            _WoodStoreDatabaseConfiguration = woodStoreDatabaseConfiguration;

            var (aboutPresenter, aboutView) = _PresenterFactory.CreateAboutPresenter();
            _AboutPresenter = aboutPresenter;
            _MainView.AddAboutView(aboutView);

            var (settingsPresenter, settingsView) = _PresenterFactory.CreateSettingsPresenter();
            _SettingsPresenter = settingsPresenter;
            _MainView.AddSettingsView(settingsView);

            // InitializeView is async and not awaited, so the constructor returns before token
            // validation finishes; the event wiring below happens while that validation may still
            // be pending, after every folder row's presenter exists.
            InitializeView(isAutostarted);

            _MainView.ValidateAccessToken += ValidateAccessTokenAsync;
            _MainView.ClickStartStop += ClickStartStop;
            _MainView.ClickTokenSettings += ClickTokenSettings;
            _MainView.ClickAddDirectoryConfig += ClickAddDirectoryConfig;
            _MainView.ClickTrayOrBalloonTip += ResetStatus;
            // The log view refreshes both when the import collection reports a finished insert and
            // when the view asks for it.
            _ApplicationLogic.ImportEntryCollection.OnInsertComplete += UpdateLogView;
            _MainView.UpdateLogs += UpdateLogView;
            _MainView.ClickShowAbout += ClickShowAbout;
            _MainView.ClickShowSettings += ClickShowSettings;
            _MainView.ClickHelpConfigure += ClickHelpConfigure;

            if(isAutostarted)
            {
                _MainView.MinimizeView();
            }
        }

        private void ClickHelpConfigure(object sender, EventArgs e)
        {
            _ApplicationLogic.ShowDocs();
        }

        /// <summary>
        /// Clearing both flags lets the tray fall back to the plain running or stopped state once
        /// the user has seen a notification.
        /// </summary>
        private void ResetStatus(object sender, EventArgs e)
        {
            _IsShowingInfo = false;
            _ErrorHasOccurred = false;
            UpdateStatus();
        }

        /// <summary>
        /// Everything before the await runs inside the constructor call. The remaining steps
        /// continue only after ValidateTokenAsync completes, or immediately if no token is stored.
        /// </summary>
        private async Task InitializeView(bool isAutoStarted)
        {
            var config = _ConfigurationManager.Config;

            // With no folder configs, a new Id is registered with target None before the rows are
            // built.
            if (config.DirectoryTargetConfigs.Count == 0)
            {
                _ConfigurationManager.UpdateTargetConfiguration(Guid.NewGuid().ToString(), TargetType.None);
            }

            // Presenters are created in a first pass, before the token check, and filled again in
            // a second, so every row sees the targets found by the token check below.
            foreach (var item in config.DirectoryTargetConfigs)
            {
                AddDirectoryConfig(item);
            }

            var token = config.AccessToken;

            if (!string.IsNullOrEmpty(token))
            {
                // A failed check leaves _AvailableTargets empty and the token field unset.
                // _AuthenticationHasFailed is set only in ValidateAccessTokenAsync, not here.
                var (success, validTargets) = await _ApplicationLogic.ValidateTokenAsync(token);
                if (success)
                {
                    _AvailableTargets = validTargets;
                    _MainView.SetAccessToken(token);
                }
            }

            foreach (var item in config.DirectoryTargetConfigs)
            {
                _DirectoryTargetPresenters[item.Id].InitializeViewValues(_AvailableTargets);
            }

            UpdateStatus();

            // Old log entries are pruned once per initialization.
            _ApplicationLogic.RemoveOldLogEntries();

            // ClickStartStop toggles, so the _IsRunning check keeps an autostart from stopping
            // watchers that are already running. An incomplete configuration never starts
            // automatically.
            if(isAutoStarted && !_IsRunning && _ConfigurationManager.CheckIfConfigComplete())
            {
                ClickStartStop(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Running outranks everything, and within running an import error outranks info. When
        /// stopped, a complete configuration outranks an authentication failure; for example, not
        /// running with a complete configuration and _AuthenticationHasFailed true gives
        /// ConfiguredStopped.
        /// </summary>
        public void UpdateStatus()
        {
            var isConfigComplete = _ConfigurationManager.CheckIfConfigComplete();
            ApplicationState state;
            if (_IsRunning)
            {
                if (_ErrorHasOccurred) state = ApplicationState.ImportError;
                else if (_IsShowingInfo) state = ApplicationState.ConfiguredRunningInfo;
                else state = ApplicationState.ConfiguredRunning;
            }
            else if (isConfigComplete)
            {
                state = ApplicationState.ConfiguredStopped;
            }
            else if (_AuthenticationHasFailed)
            {
                state = ApplicationState.AuthenticationFailed;
            }
            else
            {
                state = ApplicationState.Configure;
            }
            _MainView.SetTrayStatus(state);
        }

        public void SetStartStopButtonState(bool enabled)
        {
            _MainView.ActivateStartButton(enabled);
        }

        /// <summary>
        /// AddDirectoryConfig creates a blank row with a fresh Guid Id. That Id is then registered
        /// with the configuration manager with target None.
        /// </summary>
        private void ClickAddDirectoryConfig(object sender, EventArgs e)
        {
            var addConfigId = AddDirectoryConfig();
            _ConfigurationManager.UpdateTargetConfiguration(addConfigId, TargetType.None);
            UpdateStatus();
        }

        /// <summary>
        /// A null config yields a blank one with target, target action and after-upload action all
        /// None. Dictionary.Add throws ArgumentException if the Id already has a presenter. The row
        /// is filled with the current _AvailableTargets at once, which are empty until a token
        /// validates.
        /// </summary>
        private string AddDirectoryConfig(DirectoryTargetConfig config = null)
        {
            if(config is null)
            {
                config = new DirectoryTargetConfig()
                {
                    Id = Guid.NewGuid().ToString(),
                    AfterUploadAction = FileActionType.None,
                    Target = TargetType.None,
                    TargetAction = TargetActionType.None
                };
            }

            var (presenter, view) = _PresenterFactory.CreateDirectoryTargetPresenter(this, config, _WoodStoreDatabaseConfiguration);
            _MainView.AddDirectoryConfigView(view);
            _DirectoryTargetPresenters.Add(config.Id, presenter);
            _DirectoryTargetPresenters[config.Id].InitializeViewValues(_AvailableTargets);

            return config.Id;
        }

        /// <summary>
        /// This is async void because it is an event handler, and the token text arrives as the
        /// sender. After trimming, an all-blank entry counts as empty: it clears the stored token
        /// and the error display without any validation call.
        /// </summary>
        private async void ValidateAccessTokenAsync(object sender, EventArgs e)
        {
            var token = (sender as string);
            token = token.Trim();
            if (string.IsNullOrEmpty(token))
            {
                _MainView.RemoveTokenError();
                _ConfigurationManager.UpdateToken(null);
                _AuthenticationHasFailed = false;
            }
            else
            {
                var (success, validTargets) = await _ApplicationLogic.ValidateTokenAsync(token);
                if (success)
                {
                    _AvailableTargets = validTargets;

                    foreach (var dtConfig in _ConfigurationManager.Config.DirectoryTargetConfigs)
                    {
                        _DirectoryTargetPresenters[dtConfig.Id].InitializeViewValues(_AvailableTargets);
                        // Rows whose saved target is not among the newly granted targets are reset
                        // to None, while rows already set to None are left alone. For example, a
                        // row saved with a target type missing from validTargets ends up with
                        // None.
                        if (dtConfig.Target != TargetType.None && !_AvailableTargets.Any(t => t.Type == dtConfig.Target))
                        {
                            _ConfigurationManager.UpdateTargetConfiguration(dtConfig.Id, TargetType.None);
                        }
                    }

                    _MainView.RemoveTokenError();
                    _ConfigurationManager.UpdateToken(token);
                    _AuthenticationHasFailed = false;
                }
                else
                {
                    // On rejection every row is refilled with the now empty target list and reset
                    // to None. The stored token is set to null, and the failure flag is raised so
                    // a stopped, incomplete configuration shows AuthenticationFailed.
                    _AvailableTargets.Clear();
                    _MainView.ShowTokenError();
                    _ConfigurationManager.UpdateToken(null);
                    foreach (var item in _ConfigurationManager.Config.DirectoryTargetConfigs)
                    {
                        _DirectoryTargetPresenters[item.Id].InitializeViewValues(_AvailableTargets);

                        _ConfigurationManager.UpdateTargetConfiguration(item.Id, TargetType.None);
                    }

                    _AuthenticationHasFailed = true;
                }
            }
            UpdateStatus();
        }

        /// <summary>
        /// On start, watchers are initialized before the inputs are read and storage import begins,
        /// and row views are disabled so folder settings cannot be edited while running. Each start
        /// subscribes the two error handlers once and each stop removes them, so toggling never
        /// stacks duplicate handlers. The cast assumes every row presenter is a
        /// DirectoryTargetPresenter.
        /// </summary>
        private void ClickStartStop(object sender, EventArgs e)
        {
            if (!_IsRunning)
            {
                _MainView.UpdateActionButtons(Resources.Resources.ButtonStopLabel, true);
                _ApplicationLogic.InitializeDirectoryWatchers();
                _MainView.ReadDataFromInputs();
                _ApplicationLogic.InitializeStorageImport();
                _DirectoryTargetPresenters.ToList().ForEach((entry) => ((entry.Value as DirectoryTargetPresenter)._View).Enabled = false);
                _NotificationProvider.NoAccessError += NoAccessErrorNotification;
                _NotificationProvider.ImportError += ImportErrorNotification;
                _IsRunning = true;
            }
            else
            {
                _MainView.UpdateActionButtons(Resources.Resources.ButtonStartLabel, false);
                _ApplicationLogic.StopDirectoryWatchers();
                _ApplicationLogic.StopStorageImport();
                _DirectoryTargetPresenters.ToList().ForEach((entry) => ((entry.Value as DirectoryTargetPresenter)._View).Enabled = true);
                _NotificationProvider.NoAccessError -= NoAccessErrorNotification;
                _NotificationProvider.ImportError -= ImportErrorNotification;
                _IsRunning = false;
            }
            UpdateStatus();
        }

        private void ClickTokenSettings(object sender, EventArgs e)
        {
            _ApplicationLogic.VisitDraberoWebsite();
        }

        /// <summary>
        /// The config is removed from the configuration and its presenter dropped. An unknown Id
        /// makes Dictionary.Remove return false without throwing.
        /// </summary>
        public void RemoveDirectoryTargetConfig(string configId)
        {
            _ConfigurationManager.RemoveDirectoryTargetConfig(configId);
            _DirectoryTargetPresenters.Remove(configId);
        }

        /// <summary>
        /// The sender picks the text. A FileImportInfo gives a message naming the file and the
        /// target's display name, an InvalidConfigInfo supplies its own message, and anything else
        /// keeps the generic text. First throws InvalidOperationException if Targets.GetAll has no
        /// entry of that type.
        /// </summary>
        private void ImportErrorNotification(object sender, EventArgs e)
        {
            var notificationTitle = Resources.Resources.ErrorNotificationTitle;
            var notificationText = Resources.Resources.ErrorNotificationText;

            if (sender is FileImportInfo errorInfo)
            {
                var targetName = Targets.GetAll().First(t => t.Type == errorInfo.Target).DisplayName;
                notificationText = string.Format(Resources.Resources.ErrorNotificationWithFileText, errorInfo.FileName, targetName);
            }

            if (sender is InvalidConfigInfo configErrorInfo)
            {
                notificationText = configErrorInfo.ErrorMessage;
            }

            _MainView.ShowErrorNotification(notificationTitle, notificationText);
            // Setting the flag makes UpdateStatus report ImportError while running, until
            // ResetStatus clears it.
            _ErrorHasOccurred = true;
            UpdateStatus();
        }

        private void NoAccessErrorNotification(object sender, EventArgs e)
        {
            // The default text formats the sender itself into the message. A FileImportInfo sender
            // instead names the file in the title and uses the unauthorized-access text.
            var notificationText = string.Format(Resources.Resources.MonitoringErrorText, sender);
            var notificationTitle = Resources.Resources.MonitoringErrorTitle;

            if (sender is FileImportInfo errorInfo)
            {
                notificationTitle = string.Format(Resources.Resources.FileNameCouldNotBeImportedMessage, errorInfo.FileName);
                notificationText = Resources.Resources.FileUnauthorizedExceptionMessage;
            }

            _MainView.ShowErrorNotification(notificationTitle, notificationText);
            _ErrorHasOccurred = true;
            UpdateStatus();
        }

        private void UpdateLogView(object sender, EventArgs e)
        {
            // Entries are sorted newest first by Timestamp. An empty collection hides the table
            // instead of filling an empty grid.
            var completeLog = _ApplicationLogic.ImportEntryCollection.OrderByDescending(d => d.Timestamp).ToList();
            if (completeLog.Count == 0)
            {
                _MainView.HideLogTable();
                return;
            }
            _MainView.FillLogDataGrid(completeLog);
        }

        private void ClickShowAbout(object sender, EventArgs e)
        {
            _AboutPresenter.Show();
        }

        private void ClickShowSettings(object sender, EventArgs e)
        {
            _SettingsPresenter.Show();
        }
    }
}
