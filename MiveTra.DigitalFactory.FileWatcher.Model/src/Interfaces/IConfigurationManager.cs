/*
 * Contract for reading and changing the stored Config: the token, the auto-update switch, a
 * completeness check, and edits to single directory entries. Each Update method pairs a
 * configuration id with one value whose type matches one DirectoryTargetConfig setting, so fields
 * can be changed one at a time.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IConfigurationManager
    {
        Config Config { get; }

        void UpdateToken(string token);

        void SetAutoUpdate(bool autoUpdate);

        /// <summary>
        /// Takes the id of the DirectoryTargetConfig to drop.
        /// </summary>
        void RemoveDirectoryTargetConfig(string dtConfigId);

        /// <summary>
        /// Returns a single yes/no answer for the whole Config.
        /// </summary>
        bool CheckIfConfigComplete();

        void UpdateDirectoryConfiguration(string configurationId, string text);

        void UpdateTargetConfiguration(string configurationId, TargetType selectedTarget);

        void UpdateAfterUploadActionConfiguration(string configurationId, FileActionType fileAction);

        void UpdateTargetActionConfiguration(string configurationId, TargetActionType action);

        void UpdateFeedbackWorkplaceConfiguration(string configurationId, FeedbackWorkplace feedbackWorkplace);

        void UpdateImportTemplateConfiguration(string configurationId, ImportTemplate importTemplate);

        void UpdateImportMachineConfiguration(string configurationId, ImportParameterMachine importMachine);

        void UpdateImportParametersConfiguration(string configurationId, ImportParameter importParameter);

        void UpdateFeedbackPpsBarcodeIdColumnConfiguration(string configurationId, int columnIndex);

        /// <summary>
        /// The group is nullable, matching DirectoryTargetConfig.ActionGroup.
        /// </summary>
        void UpdateActionGroupConfiguration(string configurationId, GatewayActionGroup? actionGroup);

        /// <summary>
        /// The payload carries a text value and a ControlScope whose members match the
        /// StorageImportParameters fields by name.
        /// </summary>
        void UpdateMaterialManagerImportParameter(string configurationId, MaterialManagerEventsPayload payload);
    }
}
