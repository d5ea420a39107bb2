/*
 * Connects the settings panel to the autostart and auto-update options. The view raises events
 * whose sender carries the checkbox value, and the handlers write it to the autostart manager or
 * the configuration. Show reads both current values back into an ApplicationSettings object for
 * the view. The panel arrives as the concrete SettingsControl but is kept only through
 * ISettingsView.
 */
using System;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Presenter
{
    public class SettingsPresenter : IPresenter
    {
        private readonly ISettingsView _View;
        private readonly AutostartManager _AutostartManager;
        private readonly IConfigurationManager _ConfigurationManager;
        private readonly IApplicationLogic _ApplicationLogic;


        public SettingsPresenter(SettingsControl view, AutostartManager autostartManager, IConfigurationManager configurationManager, IApplicationLogic applicationLogic)
        {
            _View = view;
            _AutostartManager = autostartManager;
            _ConfigurationManager = configurationManager;
            _ApplicationLogic = applicationLogic;

            _View.CheckAutostartChanged += CheckAutostartChanged;
            _View.CheckAutoupdateChanged += CheckAutoupdateChanged;
            _View.ClickLegalCompliance += ClickLegalCompliance;
        }

        private void CheckAutostartChanged(object sender, EventArgs e)
        {
            // A sender that is not a bool yields null, which counts as unchecked and turns
            // autostart off. The second argument is always passed as null.
            bool? isChecked = sender as bool?;
            _AutostartManager.SetAutostart(isChecked == true, null);
        }

        private void CheckAutoupdateChanged(object sender, EventArgs e)
        {
            // Unlike autostart, a non-bool sender leaves the auto-update setting unchanged.
            bool? isChecked = sender as bool?;
            if (isChecked != null)
            {
                _ConfigurationManager.SetAutoUpdate(isChecked.Value);
            }
        }

        private void ClickLegalCompliance(object sender, EventArgs e)
        {
            _ApplicationLogic.ShowLegalCompliance();
        }

        public void Show()
        {
            var currentSettings = new ApplicationSettings
            {
                AutostartEnabled = _AutostartManager.GetAutostartEnabled(),
                AutoUpdateEnabled = _ConfigurationManager.Config.AutoUpdate
            };
            _View.ShowSettings(currentSettings);
        }
    }
}
