/*
 * Builds each presenter of the user interface together with its view, from dependencies handed to
 * the constructor once and kept for the life of the factory. Every create method first constructs
 * a fresh view control, then the presenter that receives it, and returns both so the caller can
 * place the view. CreateMainPresenter hands the factory itself to MainPresenter, while the other
 * methods return tuples of presenter and view.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;
using MiveTra.DigitalFactory.FileWatcher.UI.Presenter;

namespace MiveTra.DigitalFactory.FileWatcher.UI
{
    public class PresenterViewFactory : IPresenterViewFactory
    {
        private readonly IApplicationLogic _ApplicationLogic;
        private readonly AutostartManager _AutostartManager;
        private readonly IConfigurationManager _ConfigurationManager;
        private readonly string _EnvironmentBaseUrl;
        private readonly bool _IsAutostarted;
        private readonly LegalSettings _LegalSettings;
        private readonly IWatcherNotificationProvider _NotificationProvider;
        private readonly IWoodStoreDatabaseConfiguration _WoodStoreDatabaseConfiguration;

        /// <summary>
        /// Arguments are stored as given, with no null checks, so a null dependency only surfaces
        /// later in a presenter that uses it.
        /// </summary>
        public PresenterViewFactory(
            IConfigurationManager configurationManager,
            IApplicationLogic applicationLogic,
            IWatcherNotificationProvider notificationProvider,
            AutostartManager autostartManager,
            IWoodStoreDatabaseConfiguration woodStoreDatabaseConfiguration,
            LegalSettings legal,
            string envBaseUrl,
            bool isAutostarted
        )
        {
            _ConfigurationManager = configurationManager;
            _ApplicationLogic = applicationLogic;
            _NotificationProvider = notificationProvider;
            _AutostartManager = autostartManager;
            _WoodStoreDatabaseConfiguration = woodStoreDatabaseConfiguration;
            _LegalSettings = legal;
            _EnvironmentBaseUrl = envBaseUrl;
            _IsAutostarted = isAutostarted;
        }

        public (IDirectoryTargetPresenter presenter, DirectoryTargetConfigurationControl view) CreateDirectoryTargetPresenter(
            IMainPresenter mainPresenter,
            DirectoryTargetConfig config,
            IWoodStoreDatabaseConfiguration woodStoreDatabaseConfiguration
        )
        {
            // The view takes the woodStoreDatabaseConfiguration argument, not the stored field, so
            // each call decides which database configuration that target view sees.
            var view = new DirectoryTargetConfigurationControl(_ConfigurationManager, config, woodStoreDatabaseConfiguration);
            // The presenter is identified by config.Id and is wired to the same view instance
            // returned beside it.
            return (new DirectoryTargetPresenter(config.Id, view, mainPresenter, _ConfigurationManager, _ApplicationLogic), view);
        }

        /// <summary>
        /// Passing this gives MainPresenter the factory as a dependency, alongside the stored
        /// fields and the autostart flag.
        /// </summary>
        public MainPresenter CreateMainPresenter(IMainView mainView) =>
            new MainPresenter(mainView,
            _ConfigurationManager, _ApplicationLogic, this, _NotificationProvider,
            _WoodStoreDatabaseConfiguration, _LegalSettings, _IsAutostarted);

        public (IPresenter presenter, AboutControl about) CreateAboutPresenter()
        {
            var view = new AboutControl();
            // The environment base URL is used by this presenter only.
            return (new AboutPresenter(view, _LegalSettings, _EnvironmentBaseUrl, _ApplicationLogic, _ConfigurationManager),
                    view);
        }

        public (IPresenter presenter, SettingsControl settings) CreateSettingsPresenter()
        {
            var settings = new SettingsControl();
            // Only the settings presenter receives the AutostartManager.
            return (new SettingsPresenter(
                        settings,
                        _AutostartManager,
                        _ConfigurationManager,
                        _ApplicationLogic
                    ),
                    settings);
        }
    }
}
