/*
 * Drives a DirectoryTargetConfigurationControl inside a shown WinForms form, wired to its
 * DirectoryTargetPresenter and to a ConfigurationManager writing to a temp folder. The constructor
 * saves one empty row and feeds the presenter a single optimization action group. The tests then
 * change the combo boxes and the folder text box as a user would. They read the file back through
 * a new manager to see what the presenter saved. A main presenter whose methods do nothing absorbs
 * the calls the row presenter makes upward.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Configuration;
using MiveTra.DigitalFactory.FileWatcher.Logic;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.UI;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;
using MiveTra.DigitalFactory.FileWatcher.UI.Presenter;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>
    /// The folder row with its real presenter and configuration manager, in a shown form.
    /// </summary>
    public class DirectoryTargetRowTests : IDisposable
    {
        /// <summary>
        /// Unlike TempFolderTest, this folder is not created here; the manager's first save in the
        /// constructor creates it, and Dispose deletes it with its contents.
        /// </summary>
        private readonly string _Folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly Form _Form = new Form();
        private readonly DirectoryTargetConfigurationControl _Row;

        public DirectoryTargetRowTests()
        {
            var manager = new ConfigurationManager("config.xml", _Folder, NullLogger<ConfigurationManager>.Instance);
            _ = manager.Config;
            // Creates and saves the single row, with no target yet, that the control edits.
            manager.UpdateTargetConfiguration("row", TargetType.None);
            var config = manager.Config.DirectoryTargetConfigs.Single();
            _Row = new DirectoryTargetConfigurationControl(manager, config, new WoodStoreDatabaseConfiguration(NullLogger<WoodStoreDatabaseConfiguration>.Instance));
            // The logic gets a ClientServicesFactory built without an HTTP client; the targets
            // handed to the presenter come from the callbacks built below.
            var logic = new ApplicationLogic(null, null, null, new ClientServicesFactory(), NullLogger<ApplicationLogic>.Instance);
            var presenter = new DirectoryTargetPresenter(config.Id, _Row, new MainPresenterDouble(), manager, logic);
            // One Optimization action group is given. The template callback returns one template
            // whose id embeds the action type, so OptimizationImportViaTemplate gives
            // t-OptimizationImportViaTemplate. isValidCallback returns false, which drops the
            // target that depends on it.
            presenter.InitializeViewValues(Targets.GetTargetsFromActionGroups(
                new[] { new GatewayActionGroupEntry { ActionGroup = GatewayActionGroup.Optimization } },
                optimizationTemplatesCallback: type => new[] { new ImportTemplate { Id = "t-" + type, Name = "Template" } },
                isValidCallback: () => false));
            _Form.Controls.Add(_Row);
            // Showing the form creates the control handles that the selection and focus changes
            // below need in order to raise their events.
            _Form.Show();
        }

        [Fact]
        public void ChosenTargetActionAndTemplateAreStored()
        {
            var targets = Find<ComboBox>("cmbTarget");
            Assert.Single(targets.Items); // productionAssist Cutting is left out by its IsValidCallback
            targets.SelectedIndex = 0;
            var actions = Find<ComboBox>("cmbTargetAction");
            // Selecting the item by its type rather than by index keeps the test independent of
            // the order of the actions.
            actions.SelectedItem = actions.Items.Cast<TargetActionEntry>().Single(a => a.Type == TargetActionType.OptimizationImportViaTemplate);
            Find<ComboBox>("cmbTemplate").SelectedIndex = 0;

            // Read through a fresh manager, so each selection must already have been saved by the
            // presenter without an explicit save call.
            var stored = ReadStoredConfig();
            Assert.Equal(TargetType.IntelliDivide, stored.Target);
            Assert.Equal(GatewayActionGroup.Optimization, stored.ActionGroup);
            Assert.Equal(TargetActionType.OptimizationImportViaTemplate, stored.TargetAction);
            Assert.Equal("t-OptimizationImportViaTemplate", stored.ImportTemplate.Id);
        }

        [Fact]
        public void MissingFolderShowsWarningAndIsNotStored()
        {
            var folder = Find<TextBox>("txtDirectory");
            // Focus moves into the text box and then out to the target combo box, so the directory
            // is checked on leaving it, as when a user tabs away.
            _Form.ActiveControl = folder;
            folder.Text = Path.Combine(_Folder, "missing");
            _Form.ActiveControl = Find<ComboBox>("cmbTarget");

            var warning = Find<Label>("lblDirectoryWarning");
            Assert.True(warning.Visible);
            Assert.Equal(Resources.Resources.DirectoryNotFoundWarning, warning.Text);
            // A folder that does not exist is never written, so the stored row keeps a null
            // Directory.
            Assert.Null(ReadStoredConfig().Directory);
        }

        public void Dispose()
        {
            _Form.Dispose();
            Directory.Delete(_Folder, true);
        }

        /// <summary>
        /// Searches nested controls as well, and throws unless exactly one control carries that
        /// name.
        /// </summary>
        private T Find<T>(string name) where T : Control => (T)_Row.Controls.Find(name, true).Single();

        private DirectoryTargetConfig ReadStoredConfig() =>
            new ConfigurationManager("config.xml", _Folder, NullLogger<ConfigurationManager>.Instance).Config.DirectoryTargetConfigs.Single();

        /// <summary>
        /// Main presenter whose methods do nothing, so row changes need no main window.
        /// </summary>
        private class MainPresenterDouble : IMainPresenter
        {
            public void RemoveDirectoryTargetConfig(string configId) { }

            public void UpdateStatus() { }

            public void SetStartStopButtonState(bool enabled) { }
        }
    }
}
