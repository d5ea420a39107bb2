/*
 * Drives the whole program through its real main window. Each test builds services with
 * Program.ConfigureServices on the temporary folder, attaches the main presenter to a shown
 * MainForm, then sets control values, clicks buttons and pumps the message loop until the expected
 * state shows up. Text is entered the way a user would: the box is focused, its text is set, and
 * focus moves away. The tests cover four cases: a known token that lists targets and imports a
 * dropped zip, an unknown token, stored rows kept when checking the token throws, and the
 * autostart box writing the Run registry value.
 */
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Win32;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using MiveTra.DigitalFactory.FileWatcher.UI;
using MiveTra.DigitalFactory.FileWatcher.UI.Forms;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    /// <summary>
    /// The program as Main joins it, on a temporary data folder, with the real main window.
    /// </summary>
    public class ProgramTests : TempFolderTest
    {
        /// <summary>
        /// Read from the test output folder; the same settings give the AutostartSubKey used below.
        /// </summary>
        private readonly IConfiguration _Settings = new ConfigurationBuilder()
            .SetBasePath(AppDomain.CurrentDomain.BaseDirectory).AddJsonFile("appsettings.json").Build();
        private readonly ServiceProvider _Services;
        private readonly MainForm _Form = new MainForm(new GlobalMouseHandler());

        public ProgramTests()
        {
            // Dir is passed in so the services keep their configuration and import log in the
            // temporary folder.
            _Services = Program.ConfigureServices(_Settings, Dir, false).BuildServiceProvider();
            _Services.GetRequiredService<PresenterViewFactory>().CreateMainPresenter(_Form);
            _Form.Show();
        }

        [Fact]
        public void KnownTokenOffersItsTargetsAndStartImportsADroppedZip()
        {
            EnterToken("demo-token");
            // Single fails unless exactly one directory row exists at this point.
            var row = _Form.flpDirectories.Controls.OfType<DirectoryTargetConfigurationControl>().Single();
            var targets = Find<ComboBox>(row, "cmbTarget");
            // The target list fills only after the token is checked, so the test pumps events
            // until the combo box has items.
            WaitFor(() => targets.Items.Count > 0);
            targets.SelectedItem = targets.Items.Cast<TargetEntry>().Single(t => t.Type == TargetType.ProductionManager);
            Select(Find<ComboBox>(row, "cmbTargetAction"), (TargetActionEntry a) => a.Type == TargetActionType.Import);
            Select(Find<ComboBox>(row, "cmbAfterUploadAction"), (FileActionEntry a) => a.Type == FileActionType.Move);
            var watched = Directory.CreateDirectory(Path.Combine(Dir, "watched")).FullName;
            var folder = Find<TextBox>(row, "txtDirectory");
            // Focusing the box, setting its text and then focusing the start button follows a user
            // typing the folder and leaving the field.
            _Form.ActiveControl = folder;
            folder.Text = watched;
            _Form.ActiveControl = _Form.btnStartStop;
            // The zip is written before Start is clicked, so the import has to pick up a file that
            // is already there when watching begins.
            using (var archive = ZipFile.Open(Path.Combine(watched, "order.zip"), ZipArchiveMode.Create))
            {
                archive.CreateEntry("order.xml");
            }

            _Form.btnStartStop.PerformClick();
            // Success means the Move action has put the file into a Completed subfolder and the
            // log grid is visible; WaitFor fails after 60 seconds.
            WaitFor(() => File.Exists(Path.Combine(watched, "Completed", "order.zip")) && _Form.dgvLog.Visible);
            // The grid's DataSource is cast to a List of ImportStatusEntry, so binding any other
            // collection type makes this line throw.
            var entry = Assert.Single((System.Collections.Generic.List<ImportStatusEntry>)_Form.dgvLog.DataSource);
            Assert.Equal("order.zip", entry.FileName);
            Assert.Equal(Resources.Resources.ImportEntryImportSucceeded, entry.State);

            // A second click stops watching; the button text goes back to the start label and the
            // row can be edited again.
            _Form.btnStartStop.PerformClick();
            Assert.Equal(Resources.Resources.ButtonStartLabel, _Form.btnStartStop.Text);
            Assert.True(row.Enabled);
        }

        [Fact]
        public void UnknownTokenShowsTheTokenErrorAndAuthenticationFailed()
        {
            EnterToken("unknown-token");
            WaitFor(() => _Form.lblTokenError.Visible);
            Assert.EndsWith(Resources.Resources.TrayStatusAuthenticationFailed, _Form.notifyIcon.Text);
        }

        [Fact]
        public void EveryStoredRowIsShownWhenTheStoredTokenCannotBeChecked()
        {
            // The token and a second row, row2, are stored through the configuration manager in
            // Dir, where the second provider below reads them.
            var configuration = _Services.GetRequiredService<IConfigurationManager>();
            configuration.UpdateToken("demo-token");
            configuration.UpdateTargetConfiguration("row2", TargetType.None);
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture; // no request language: the gateway client throws
            try
            {
                // A new provider and a new form load the stored configuration from scratch; both
                // stored rows must appear even though checking the token throws.
                using (var services = Program.ConfigureServices(_Settings, Dir, false).BuildServiceProvider())
                using (var form = new MainForm(new GlobalMouseHandler()))
                {
                    services.GetRequiredService<PresenterViewFactory>().CreateMainPresenter(form);

                    Assert.Equal(2, form.flpDirectories.Controls.OfType<DirectoryTargetConfigurationControl>().Count());
                }
            }
            finally
            {
                // Restored in finally so later code on this thread gets its culture back even when
                // the assertion fails.
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void AutostartBoxWritesAndRemovesTheRunValue()
        {
            // Opened anew for each look, as the program opens it: Mono's registry shows a key's
            // values as they were when it was opened once another handle to it was closed.
            RegistryKey Run() => Registry.CurrentUser.CreateSubKey(_Settings["AutostartSubKey"]);
            using (var run = Run())
            {
                // Removed first, without throwing when absent, so the test starts with autostart
                // off.
                run.DeleteValue("FentavanFileAgent", false);
            }
            // Opening the settings creates the SettingsControl that is then looked up among the
            // form's controls.
            _Form.btnSettings.PerformClick();
            var autostart = Find<CheckBox>(_Form.Controls.OfType<SettingsControl>().Single(), "checkBoxAutostart");

            // Checking the box writes the value at once: a quoted program path followed by the
            // autostart argument.
            autostart.Checked = true;
            using (var run = Run())
            {
                Assert.Contains("FENTAVAN File Agent.exe\" autostart", (string)run.GetValue("FentavanFileAgent"));
            }
            autostart.Checked = false;
            using (var run = Run())
            {
                Assert.Null(run.GetValue("FentavanFileAgent"));
            }
        }

        /// <summary>
        /// Disposes the form first, then the services, then calls the base Dispose.
        /// </summary>
        public new void Dispose()
        {
            _Form.Dispose();
            _Services.Dispose();
            base.Dispose();
        }

        private void EnterToken(string token)
        {
            _Form.ActiveControl = _Form.txtToken;
            _Form.txtToken.Text = token;
            _Form.ActiveControl = _Form.btnAddDirectory;
        }

        /// <summary>
        /// Searches all nested controls by name; Single fails the test if the name is missing or
        /// appears more than once.
        /// </summary>
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        private static void Select<T>(ComboBox box, Func<T, bool> match) => box.SelectedItem = box.Items.Cast<T>().Single(match);

        /// <summary>
        /// Polls every 50 ms and runs Application.DoEvents so pending UI work on this thread can
        /// run; it fails with "timed out" after 60 seconds.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(60);
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }
    }
}
