/*
 * Forwards file watcher imports to the production manager service: zip imports that return a
 * correlation id, state queries by that id, single-file imports through a configured template, and
 * the template list. Each import or state method calls the service only when the target is
 * ProductionManager with the matching action. Otherwise it returns null, so callers must treat
 * null as "not handled here".
 */
namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    using System.Collections.Generic;
    using System.IO;
    using System.Threading.Tasks;
    using MiveTra.DigitalFactory.ApiGateway.Client;
    using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
    using MiveTra.DigitalFactory.FileWatcher.Model;
    using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;

    public class ProductionImportService : IProductionImportService
    {
        private readonly IProductionServices _ProductionServices;

        public ProductionImportService(IProductionServices productionServices)
        {
            this._ProductionServices = productionServices;
        }

        /// <inheritdoc/>
        public async Task<string> ExecuteZipImportAsync(Stream file, DirectoryTargetConfig targetConfig)
        {
            if ((targetConfig.Target == TargetType.ProductionManager) && (targetConfig.TargetAction == TargetActionType.Import))
            {
                ImportDetails importResult = await this._ProductionServices.PMImportAsync(file);
                // The correlation id is read straight from the service result and is what
                // GetImportStateAsync expects later.
                return importResult.CorrelationId;
            }

            return null;
        }

        /// <inheritdoc/>
        public async Task<ImportDetails> GetImportStateAsync(string correlationId, DirectoryTargetConfig targetConfig)
        {
            if ((targetConfig.Target == TargetType.ProductionManager) && (targetConfig.TargetAction == TargetActionType.Import))
            {
                return await this._ProductionServices.PMGetImportStateAsync(correlationId);
            }

            return null;
        }

        /// <inheritdoc/>
        public async Task<ImportDetails> ExecuteTemplateImportAsync(ImportFile file, DirectoryTargetConfig targetConfig)
        {
            // Template imports need the ImportViaTemplate action and a non-null ImportTemplate on
            // the config. Otherwise null is returned.
            if ((targetConfig.Target == TargetType.ProductionManager) && (targetConfig.TargetAction == TargetActionType.ImportViaTemplate) && (targetConfig.ImportTemplate != null))
            {
                ImportFileInfo info = new ImportFileInfo();
                info.Files.Add(file);

                // Only the template id is sent along with the file, which is wrapped in a new
                // ImportFileInfo.
                return await this._ProductionServices.PMImportViaTemplateAsync(info, targetConfig.ImportTemplate.Id);
            }

            return null;
        }

        /// <inheritdoc/>
        public async Task<ICollection<ImportTemplate>> GetImportTemplates()
        {
            GetImportTemplatesResult templates = await this._ProductionServices.PMGetTemplatesAsync().ConfigureAwait(false);
            // Returns the result's own Templates collection, not a new list, or null when the
            // response is null.
            return templates?.Templates;
        }
    }
}
