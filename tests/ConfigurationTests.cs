/*
 * Round-trips the XML configuration through ConfigurationManager in a temp folder. Each test
 * writes through one manager's Update methods and reads back through a fresh manager, so only what
 * reached the file counts. The tests cover the token and a row's fields, the encrypted database
 * password, an unreadable file being renamed aside, a feedback row moving to another target on
 * load, and the completeness check. As used here, an Update call with a new row id creates that
 * row.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.Extensions.Logging.Abstractions;
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Configuration;
using MiveTra.DigitalFactory.FileWatcher.Configuration.Helpers;
using MiveTra.DigitalFactory.FileWatcher.Model;
using Xunit;

namespace MiveTra.DigitalFactory.FileWatcher.Tests
{
    public class ConfigurationTests : TempFolderTest
    {
        /// <summary>
        /// The manager keeps its file in a Configuration subfolder of the given folder, which
        /// ConfigPath mirrors.
        /// </summary>
        private ConfigurationManager NewManager() => new ConfigurationManager("config.xml", Dir, NullLogger<ConfigurationManager>.Instance);

        private string ConfigPath(string name = "config.xml") => Path.Combine(Dir, "Configuration", name);

        [Fact]
        public void SavedConfigIsReadBackByANewManager()
        {
            var manager = NewManager();
            _ = manager.Config; // the program reads the config before it changes it
            manager.UpdateToken("demo-token");
            manager.UpdateDirectoryConfiguration("row1", @"C:\drop");
            manager.UpdateTargetConfiguration("row1", TargetType.ProductionManager);
            manager.UpdateTargetActionConfiguration("row1", TargetActionType.ImportViaTemplate);
            manager.UpdateImportTemplateConfiguration("row1", new ImportTemplate { Id = "pm-csv", FileExtension = "csv" });

            // A second manager holds no cached state, so every value asserted below must have been
            // saved to disk by the Update calls.
            var config = NewManager().Config;

            Assert.Equal("demo-token", config.AccessToken);
            var row = Assert.Single(config.DirectoryTargetConfigs);
            Assert.Equal((@"C:\drop", TargetType.ProductionManager, TargetActionType.ImportViaTemplate, "pm-csv", "csv"),
                (row.Directory, row.Target, row.TargetAction, row.ImportTemplate.Id, row.ImportTemplate.FileExtension));
        }

        [Fact]
        public void DatabasePasswordIsStoredEncryptedAndReadBack()
        {
            var manager = NewManager();
            _ = manager.Config;
            // The payload's Scope selects which storage parameter is set; Password ends up in
            // StorageImportParameters.Password.
            manager.UpdateMaterialManagerImportParameter("row1", new MaterialManagerEventsPayload { Scope = ControlScope.Password, Value = "Lager#2024" });
            var base64 = Convert.ToBase64String(Encoding.ASCII.GetBytes("Lager#2024"));

            // The plain Base64 form of the password must not appear in the file, so the file holds
            // more than an encoding. After loading, the Password property still decodes with
            // DecodeFrom64 to the original text.
            Assert.DoesNotContain(base64, File.ReadAllText(ConfigPath()));
            Assert.Equal("Lager#2024", Assert.Single(NewManager().Config.DirectoryTargetConfigs).StorageImportParameters.Password.DecodeFrom64());
            Assert.Equal("Lager#2024", base64.DecodeFrom64()); // as configurations written before hold it
        }

        [Fact]
        public void UnreadableConfigIsMovedAsideAndAnEmptyConfigUsed()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath()));
            // Truncated XML that cannot be deserialized.
            File.WriteAllText(ConfigPath(), "<Config><AccessToken>x</Acc");

            var config = NewManager().Config;

            Assert.Null(config.AccessToken);
            // The bad file is renamed, not deleted. It keeps its content under the suffix
            // _invalidConfig1, and a default config without a token is used in its place.
            Assert.False(File.Exists(ConfigPath()));
            Assert.Equal("<Config><AccessToken>x</Acc", File.ReadAllText(ConfigPath("config_invalidConfig1.xml")));
        }

        [Fact]
        public void OldFeedbackRowUnderProductionManagerIsReadBackUnderProductionAssist()
        {
            var manager = NewManager();
            _ = manager.Config;
            // Saved as a feedback row under TargetType.ProductionManager; on load the manager
            // moves it to TargetType.ProductionAssist and keeps the action.
            manager.UpdateTargetConfiguration("row1", TargetType.ProductionManager);
            manager.UpdateTargetActionConfiguration("row1", TargetActionType.Feedback);

            var row = Assert.Single(NewManager().Config.DirectoryTargetConfigs);

            Assert.Equal((TargetType.ProductionAssist, TargetActionType.Feedback), (row.Target, row.TargetAction));
        }

        [Fact]
        public void ConfigIsCompleteOnlyWithATokenAndCompleteRows()
        {
            // Works on the in-memory Config without saving, because CheckIfConfigComplete reads
            // that object directly.
            var manager = NewManager();
            var row = new DirectoryTargetConfig
            {
                Directory = Dir,
                Target = TargetType.ProductionManager,
                TargetAction = TargetActionType.ImportViaTemplate,
                AfterUploadAction = FileActionType.Move
            };
            manager.Config.DirectoryTargetConfigs.Add(row);
            Assert.False(manager.CheckIfConfigComplete()); // no token

            manager.Config.AccessToken = "demo-token";
            Assert.False(manager.CheckIfConfigComplete()); // template action without its template

            row.ImportTemplate = new ImportTemplate { Id = "pm-csv" };
            // The template id alone is enough here: the template's FileExtension stays unset and
            // the check still passes.
            Assert.True(manager.CheckIfConfigComplete());
        }
    }
}
