/*
 * Builds the data for the about dialog and relays the dialog's three legal-link clicks to the
 * application logic. The constructor subscribes the click handlers. Show collects the assembly
 * version, the customer looked up with the configured access token, the environment URL given at
 * construction, the current culture's display name and the legal settings into one AboutModel. It
 * then passes that model to the view.
 */
using System;
using System.Globalization;
using System.Reflection;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.Resources;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Presenter
{
    public class AboutPresenter : IPresenter
    {
        private readonly IAboutView _View;
        private readonly IApplicationLogic _ApplicationLogic;
        private readonly LegalSettings _LegalSettings;
        private readonly IConfigurationManager _ConfigurationManager;

        private readonly string _EnvironmentBaseUrl;

        /// <summary>
        /// The view is taken as the concrete AboutControl but kept through the IAboutView
        /// interface, and its events are wired once here.
        /// </summary>
        public AboutPresenter(AboutControl view, LegalSettings legalSettings, string envBaseUrl, IApplicationLogic applicationLogic, IConfigurationManager configurationManager)
        {
            _View = view;
            _ApplicationLogic = applicationLogic;
            _LegalSettings = legalSettings;
            _ConfigurationManager = configurationManager;
            _EnvironmentBaseUrl = envBaseUrl;

            _View.ClickShowDataProtectionStatement += ClickShowDataProtectionStatement;
            _View.ClickShowImprint += ClickShowImprint;
            _View.ClickShowLegal += ClickShowLegal;
        }

        public async void Show()
        {
            var aboutInformation = new AboutModel();
            // Reports the version of the assembly that contains this presenter, in four-part form,
            // for example 2.4.0.0.
            aboutInformation.Version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Waits for the customer lookup before anything is shown; when it yields null, the
            // localized label from the resources appears instead.
            aboutInformation.Customer = await _ApplicationLogic.GetCustomerAsync(_ConfigurationManager.Config.AccessToken) ?? Resources.Resources.AboutCostumerInfoLabel;
            aboutInformation.Environment = _EnvironmentBaseUrl;
            aboutInformation.Language = CultureInfo.CurrentCulture.DisplayName;
            aboutInformation.Legal = _LegalSettings;

            _View.ShowAboutDialog(aboutInformation);
        }

        private void ClickShowLegal(object sender, EventArgs e)
        {
            _ApplicationLogic.ShowLegalInfo();
        }

        private void ClickShowImprint(object sender, EventArgs e)
        {
            _ApplicationLogic.ShowImprint();
        }

        private void ClickShowDataProtectionStatement(object sender, EventArgs e)
        {
            _ApplicationLogic.ShowDataProtectionStatement();
        }
    }
}
