/*
 * Keeps the program's settings as one Config object that is read from an XML file in a
 * Configuration subfolder and written back after every change. The Config property loads the file
 * on first access and caches it. The update methods then edit that cached object in place: each
 * finds a directory target entry by Id, ignoring case, adds a new entry when none matches, and
 * ends with SaveConfig. A file that cannot be deserialized is moved aside under a numbered name
 * and replaced by default settings. CheckIfConfigComplete and ConfigurationIsValid decide whether
 * the token and every directory target entry hold what their chosen target and action need.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.FileWatcher.Configuration.Helpers;
using MiveTra.DigitalFactory.FileWatcher.Model;
using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.Xml.Serialization;

namespace MiveTra.DigitalFactory.FileWatcher.Configuration
{
    public class ConfigurationManager : IConfigurationManager
    {
        private readonly ILogger<ConfigurationManager> _logger;
        /// <summary>
        /// Cached settings. This is null until Config is first read; after that, every update
        /// method edits this same instance.
        /// </summary>
        private Config _Config;
        private readonly string _ConfigFilePath;

        public ConfigurationManager(string configFileName, string directoryPath, ILogger<ConfigurationManager> logger)
        {
            // For example, directoryPath C:\App and configFileName settings.xml give
            // C:\App\Configuration\settings.xml.
            _ConfigFilePath = Path.Combine(directoryPath, "Configuration", configFileName);
            _logger = logger;
        }

        /// <summary>
        /// The file is read only while nothing is cached. GetConfig always leaves _Config set, so
        /// later reads return the cached object without touching the file.
        /// </summary>
        public Config Config => _Config ?? GetConfig();

        private Config GetConfig()
        {
            // A missing file is not an error. Defaults are used, and the file is first written by
            // the next SaveConfig.
            if (File.Exists(_ConfigFilePath))
            {
                var serializer = new XmlSerializer(typeof(Config));

                try
                {
                    using (var reader = new StreamReader(_ConfigFilePath))
                    {
                        // XmlSerializer reports malformed or mismatching XML as
                        // InvalidOperationException, which the catch below handles.
                        _Config = (Config)serializer.Deserialize(reader);

                        foreach (var dtConfig in _Config.DirectoryTargetConfigs)
                        {
                            // Entries that pair ProductionManager with Feedback are switched to
                            // ProductionAssist in memory only. The file keeps the loaded value
                            // until some update method saves.
                            if (dtConfig.Target == TargetType.ProductionManager && dtConfig.TargetAction == TargetActionType.Feedback)
                            {
                                dtConfig.Target = TargetType.ProductionAssist;
                            }
                        }
                    }
                }
                catch (InvalidOperationException)
                {
                    // The using block has already disposed the reader when this runs, so the file
                    // is no longer held open and can be moved.
                    int i = 0;
                    var garbagePath = Path.GetFileNameWithoutExtension(_ConfigFilePath) + "_invalidConfig";
                    var directory = Path.GetDirectoryName(_ConfigFilePath);
                    var extension = Path.GetExtension(_ConfigFilePath);
                    string potentialGarbagePath;
                    // Tries numbered names until a free one is found. For example, settings.xml
                    // becomes settings_invalidConfig1.xml, or settings_invalidConfig2.xml when the
                    // first name already exists.
                    do
                    {
                        i++;
                        potentialGarbagePath = Path.Combine(directory, $"{garbagePath}{i}{extension}");
                    }
                    while (File.Exists(potentialGarbagePath));

                    File.Move(_ConfigFilePath, potentialGarbagePath);

                    _logger.LogWarning("Invalid config was found and replaced. Invalid config was moved to '{path}'", potentialGarbagePath);
                    // The defaults are not written here; a new file appears only when an update
                    // method calls SaveConfig.
                    _Config = new Config();
                }
            }
            else
            {
                _Config = new Config();
            }
            return _Config;
        }

        public void UpdateToken(string token)
        {
            // Uses the field directly, so Config must have been read before this call, otherwise
            // _Config is null here.
            _Config.AccessToken = token;


            SaveConfig();
        }

        public void SetAutoUpdate(bool autoUpdate)
        {
            _Config.AutoUpdate = autoUpdate;
            SaveConfig();
        }

        public void RemoveDirectoryTargetConfig(string dtConfigId)
        {
            // The Id match ignores case. When nothing matches, the list is left as it is, but the
            // file is still rewritten.
            var i = _Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, dtConfigId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                _Config.DirectoryTargetConfigs.RemoveAt(i);
            }
            SaveConfig();
        }

        public void UpdateDirectoryConfiguration(string configurationId, string text)
        {
            // Update-or-add. An existing entry gets only its Directory changed, while an unknown
            // Id creates a new entry whose other settings keep their defaults.
            var i = _Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                _Config.DirectoryTargetConfigs[i].Directory = text;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, Directory = text });
            }
            SaveConfig();
        }

        public void UpdateTargetConfiguration(string configurationId, TargetType selectedTarget)
        {
            var i = _Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                _Config.DirectoryTargetConfigs[i].Target = selectedTarget;
            }
            else
            {
                // With AfterUploadAction None, a new entry with a real target fails the first
                // check in ConfigurationIsValid until an after-upload action is chosen.
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, Target = selectedTarget, AfterUploadAction = FileActionType.None });
            }
            SaveConfig();
        }

        public void UpdateAfterUploadActionConfiguration(string configurationId, FileActionType fileAction)
        {
            // From here on, the methods go through the Config property, so they also load the file
            // when nothing is cached. AddTargetDirectoryConfig then finds the field already set by
            // that load.
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].AfterUploadAction = fileAction;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, AfterUploadAction = fileAction });
            }
            SaveConfig();
        }

        public void UpdateTargetActionConfiguration(string configurationId, TargetActionType action)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].TargetAction = action;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, TargetAction = action });
            }
            SaveConfig();
        }

        public void UpdateFeedbackWorkplaceConfiguration(string configurationId, FeedbackWorkplace feedbackWorkplace)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].FeedbackWorkplace = feedbackWorkplace;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, FeedbackWorkplace = feedbackWorkplace });
            }
            SaveConfig();
        }

        public void UpdateImportTemplateConfiguration(string configurationId, ImportTemplate importTemplate)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if(i >= 0)
            {
                Config.DirectoryTargetConfigs[i].ImportTemplate = importTemplate;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, ImportTemplate = importTemplate });
            }
            SaveConfig();
        }

        public void UpdateImportMachineConfiguration(string configurationId, ImportParameterMachine importMachine)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].ImportMachine = importMachine;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, ImportMachine = importMachine });
            }
            SaveConfig();
        }

        public void UpdateImportParametersConfiguration(string configurationId, ImportParameter importParameter)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].ImportParameters = importParameter;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, ImportParameters = importParameter });
            }
            SaveConfig();
        }

        public void UpdateMaterialManagerImportParameter(string configurationId, MaterialManagerEventsPayload payload)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i < 0)
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, StorageImportParameters = new StorageImportParameters() });
                // Add appends, so the entry just created is the last one in the list.
                i = Config.DirectoryTargetConfigs.Count - 1;
            }
            var configuration = Config.DirectoryTargetConfigs[i];
            // An existing entry found by Id may not have storage parameters yet, so they are
            // created before a value is set on them.
            if(configuration.StorageImportParameters == null)
            {
                configuration.StorageImportParameters = new StorageImportParameters();
            }
            // Only the one field named by payload.Scope changes. An entry gains its storage
            // settings one call at a time.
            SetMaterialManagerImportParameterValue(configuration,payload);
            SaveConfig();
        }

        public void UpdateFeedbackPpsBarcodeIdColumnConfiguration(string configurationId, int columnIndex)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].FeedbackPpsBarcodeIdColumn = columnIndex;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, FeedbackPpsBarcodeIdColumn = columnIndex });
            }
            SaveConfig();
        }

        public void UpdateActionGroupConfiguration(string configurationId, GatewayActionGroup? actionGroup)
        {
            var i = Config.DirectoryTargetConfigs.FindIndex(c => string.Equals(c.Id, configurationId, StringComparison.OrdinalIgnoreCase));
            if (i >= 0)
            {
                Config.DirectoryTargetConfigs[i].ActionGroup = actionGroup;
            }
            else
            {
                AddTargetDirectoryConfig(new DirectoryTargetConfig { Id = configurationId, ActionGroup = actionGroup });
            }
            SaveConfig();
        }

        void SaveConfig()
        {
            // File.Create fails when the folder is missing, so the Configuration folder is created
            // first; an existing folder is left as it is.
            Directory.CreateDirectory(Path.GetDirectoryName(_ConfigFilePath));
            var serializer = new XmlSerializer(typeof(Config));

            try
            {
                // File.Create truncates an existing file, so the whole Config is written out on
                // each save.
                using (var fs = File.Create(_ConfigFilePath))
                {
                    serializer.Serialize(fs, _Config);
                }
            }
            catch (IOException ioe)
            {
                // Only IOException is caught and logged, so the in-memory change stays and the
                // file and the cached Config then differ. Other exceptions reach the caller.
                _logger.LogError(ioe, $"Writing config threw an IOException. Config: {_Config}");
            }
        }

        void SetMaterialManagerImportParameterValue(DirectoryTargetConfig configuration,MaterialManagerEventsPayload payload)
        {                        
            // A scope not listed here changes nothing, but the caller still saves.
            switch(payload.Scope)
            {
                case ControlScope.Server:
                    configuration.StorageImportParameters.Server = payload.Value;
                    break;
                case ControlScope.Authentication:
                    configuration.StorageImportParameters.Authentication = payload.Value;
                    break;
                case ControlScope.User:
                    configuration.StorageImportParameters.User = payload.Value;
                    break;
                case ControlScope.Password:
                    // Only the password is stored through EncodeTo64 (protected, then Base64); a
                    // null value stays null.
                    configuration.StorageImportParameters.Password = payload.Value?.EncodeTo64();
                    break;
                case ControlScope.Database:
                    configuration.StorageImportParameters.Database = payload.Value;
                    break;
                case ControlScope.UnitSystem:
                    configuration.StorageImportParameters.UnitSystem = payload.Value;
                    break;
            }
        }

        void AddTargetDirectoryConfig(DirectoryTargetConfig directoryTargetConfig)
        {
          // Uses the field, so _Config must already be loaded; every caller has loaded it by this
          // point.
          _Config.DirectoryTargetConfigs.Add(directoryTargetConfig);
        }


        /// <summary>
        /// Returns true only when a token is present, at least one directory target entry exists,
        /// and every entry passes ConfigurationIsValid. An empty entry list gives false.
        /// </summary>
        public bool CheckIfConfigComplete()
        {
            // Reading Config here loads the file if needed, which is why the later direct uses of
            // _Config are set.
            if (Config != null)
            {
                if (string.IsNullOrEmpty(_Config.AccessToken))
                {
                    return false;
                }

                if (_Config.DirectoryTargetConfigs.Count > 0)
                {
                    foreach (var dtConfig in _Config.DirectoryTargetConfigs)
                    {
                        if (!ConfigurationIsValid(dtConfig))
                        {
                            return false;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The rules run in order, and the first one broken returns false; an entry that breaks
        /// none of them is valid.
        /// </summary>
        static bool ConfigurationIsValid(DirectoryTargetConfig dtConfig)
        {
            if(
                string.IsNullOrEmpty(dtConfig.Directory) 
                || dtConfig.Target == TargetType.None
                || dtConfig.AfterUploadAction == FileActionType.None 
                || dtConfig.TargetAction == TargetActionType.None)
            {
                // Missing basics fail only an entry that has a target. An entry with Target None
                // and no Directory passes this check and is judged only by the action rules below.
                if(dtConfig.Target != TargetType.None)
                {
                    return false;
                }
            }

            if(dtConfig.TargetAction == TargetActionType.Feedback)
            {
                if(dtConfig.FeedbackWorkplace == null || string.IsNullOrEmpty(dtConfig.FeedbackWorkplace.Id))
                {
                    return false;
                }
            }

            if(dtConfig.TargetAction == TargetActionType.ImportViaTemplate)
            {
                if(dtConfig.ImportTemplate == null || string.IsNullOrEmpty(dtConfig.ImportTemplate.Id))
                {
                    return false;
                }
            }

            // Any one of template, machine or parameter set being null or lacking an Id counts as
            // empty.
            var importFieldsEmpty = dtConfig.ImportTemplate == null || string.IsNullOrEmpty(dtConfig.ImportTemplate.Id)
                || dtConfig.ImportMachine == null || string.IsNullOrEmpty(dtConfig.ImportMachine.Id)
                || dtConfig.ImportParameters == null || string.IsNullOrEmpty(dtConfig.ImportParameters.Id);

            // The four optimization actions need all three import selections present.
            if ((dtConfig.TargetAction == TargetActionType.OptimizationImportViaTemplate
                || dtConfig.TargetAction == TargetActionType.OptimizationImportAndStart
                || dtConfig.TargetAction == TargetActionType.OptimizationNestingImportViaTemplate
                || dtConfig.TargetAction == TargetActionType.OptimizationNestingImportAndStart) && importFieldsEmpty)
            {
                return false;
            }

            // ProductionAssistCutting needs a template whatever the action is.
            if(dtConfig.Target == TargetType.ProductionAssistCutting)
            {
                if(dtConfig.ImportTemplate == null || string.IsNullOrEmpty(dtConfig.ImportTemplate.Id))
                {
                    return false;
                }
            }

            // Password is checked in its stored, protected form, so any non-empty protected value
            // counts as set.
            var remoteDbFieldsEmpty = dtConfig.StorageImportParameters == null
                || string.IsNullOrEmpty(dtConfig.StorageImportParameters.Authentication)
                || string.IsNullOrEmpty(dtConfig.StorageImportParameters.Server)
                || string.IsNullOrEmpty(dtConfig.StorageImportParameters.User)
                || string.IsNullOrEmpty(dtConfig.StorageImportParameters.Password)
                || string.IsNullOrEmpty(dtConfig.StorageImportParameters.Database)
                || string.IsNullOrEmpty(dtConfig.StorageImportParameters.UnitSystem);

            // ImportViaWoodStore requires every storage setting to be non-empty.
            if (dtConfig.TargetAction == TargetActionType.ImportViaWoodStore && remoteDbFieldsEmpty)
            {
                return false;
            }

            return true;
        }
    }
}
