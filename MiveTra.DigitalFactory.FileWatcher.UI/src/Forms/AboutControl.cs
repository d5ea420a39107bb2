/*
 * Shows an about panel with version, customer, environment, language and legal details, and passes
 * clicks on its legal, data protection and imprint buttons to listeners as IAboutView events. The
 * constructor builds the controls, replaces their designer texts with resource strings and hides
 * the control. ShowAboutDialog then fills the value labels and raises the panel to the front, and
 * the back button hides it again.
 */
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.UI.Helpers;
using Microsoft.Extensions.Configuration;
using System;
using System.Windows.Forms;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Forms
{
    using Resources = MiveTra.DigitalFactory.FileWatcher.Resources.Resources;
    public partial class AboutControl : UserControl, IAboutView
    {
        public AboutControl()
        {
            InitializeComponent();

            // Must follow InitializeComponent, since it writes to the labels and buttons created
            // there; the resource strings replace the texts set in the designer.
            TranslateTexts();

            // Starts hidden, so the panel appears only once ShowAboutDialog is called.
            Hide();
        }

        public event EventHandler ClickShowLegal;
        public event EventHandler ClickShowDataProtectionStatement;
        public event EventHandler ClickShowImprint;

        /// <summary>
        /// aboutInformation and its Legal part must be non-null, as every value label reads from
        /// them.
        /// </summary>
        public void ShowAboutDialog(AboutModel aboutInformation)
        {
            lblShowVersion.Text = aboutInformation.Version;
            lblShowCustomer.Text = aboutInformation.Customer;
            lblShowEnvironment.Text = aboutInformation.Environment;
            lblShowLanguage.Text = aboutInformation.Language;
            lblShowResponsible.Text = aboutInformation.Legal.Responsible;
            lblShowCeo.Text = aboutInformation.Legal.Ceo;
            lblShowCourtLocation.Text = aboutInformation.Legal.CourtLocation;

            Show();
            // Raises the panel above sibling controls of the same parent; btnBack_Click reverses
            // this with SendToBack before hiding.
            BringToFront();
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            SendToBack();
            Hide();
        }

        private void btnDataProtectionStatement_Click(object sender, EventArgs e)
        {
            // The event is invoked without a null check, so a handler must be subscribed before
            // this button can be clicked; the sender passed is null, not this control.
            ClickShowDataProtectionStatement.Invoke(null, EventArgs.Empty);
        }

        private void btnLegal_Click(object sender, EventArgs e)
        {
            ClickShowLegal.Invoke(null, EventArgs.Empty);
        }

        private void btnImprint_Click(object sender, EventArgs e)
        {
            ClickShowImprint.Invoke(null, EventArgs.Empty);
        }

        private void TranslateTexts()
        {
            // Each resource string goes through FirstCharToUpper before it is shown.
            lblAboutPageTitle.Text = Resources.AboutTitleLabel.FirstCharToUpper();
            lblVersion.Text = Resources.AboutVersionLabel.FirstCharToUpper();
            lblCustomer.Text = Resources.AboutCustomerLabel.FirstCharToUpper();
            lblEnvironment.Text = Resources.AboutEnvironmentLabel.FirstCharToUpper();
            lblLanguage.Text = Resources.AboutLanguageLabel.FirstCharToUpper();
            lblResponsible.Text = Resources.AboutResponsibleLabel.FirstCharToUpper();
            lblCeo.Text = Resources.AboutCeoLabel.FirstCharToUpper();
            lblCourtLocation.Text = Resources.AboutCourtLocationLabel.FirstCharToUpper();
            btnDataProtectionStatement.Text = Resources.AboutButtonDataProtLabel.FirstCharToUpper();
            btnLegal.Text = Resources.AboutButtonLegalLabel.FirstCharToUpper();
            btnImprint.Text = Resources.AboutButtonImprintLabel.FirstCharToUpper();
        }
    }
}
