/*
 * Wraps the optimization service client so the file watcher can import files into IntelliDivide,
 * import them via template, send them to productionAssist Cutting, and check a directory's target
 * configuration against the service's templates, machines and parameters. Each entry point first
 * checks its input and target type. When these do not fit, it returns null or a Failed
 * ImportDetails instead of calling the service. The zip import returns a correlation id, which
 * GetImportStateAsync later uses to query that import. ExecuteSendToPA holds its caller while it
 * polls the optimization state until the state leaves the in-progress values or ten minutes pass.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Logic
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading.Tasks;
    using MiveTra.DigitalFactory.ApiGateway.Client;
    using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
    using MiveTra.DigitalFactory.ApiGateway.Client.Optimization;
    using MiveTra.DigitalFactory.FileWatcher.Model;
    using MiveTra.DigitalFactory.FileWatcher.Model.Interfaces;

    public class OptimizationImportService : IOptimizationImportService
    {
        /// <summary>
        /// Timeout between retry to send optimization to production if the optimization is not DONE (optimization started)
        /// </summary>
        private const int TIMEOUT_RETRY = 5000; // 5000ms = 5s

        /// <summary>
        /// Set only by the constructor and used by every service call in the class.
        /// </summary>
        private readonly IOptimizationServices _OptimizationServices;

        public OptimizationImportService(IOptimizationServices optimizationServices)
        {
            this._OptimizationServices = optimizationServices;
        }

        /// <inheritdoc/>
        public async Task<string> ExecuteZipImportAsync(Stream file, DirectoryTargetConfig targetConfig)
        {
            // Returns null, meaning no correlation id, when the file or config is missing, or when
            // the target is neither IntelliDivide nor IntelliDivideNesting and the action is not
            // Import.
            if ((file == null) || (targetConfig == null) || ((targetConfig.Target != TargetType.IntelliDivide) && (targetConfig.Target != TargetType.IntelliDivideNesting) && (targetConfig.TargetAction != TargetActionType.Import)))
            {
                return null;
            }

            ImportDetails importResult = await this._OptimizationServices.IDImportAsync(file);
            // If the service returns a null result, the method returns a null correlation id
            // rather than throwing.
            return importResult?.CorrelationId;
        }

        /// <inheritdoc/>
        public async Task<ImportDetails> GetImportStateAsync(string correlationId, DirectoryTargetConfig targetConfig)
        {
            if (string.IsNullOrEmpty(correlationId) || (targetConfig == null) || ((targetConfig.Target != TargetType.IntelliDivide) && (targetConfig.Target != TargetType.IntelliDivideNesting) && (targetConfig.TargetAction != TargetActionType.Import)))
            {
                return null;
            }

            // Returns the service's ImportDetails unchanged.
            return await this._OptimizationServices.IDGetImportStateAsync(correlationId);
        }


        /// <inheritdoc/>
        public async Task<ImportDetails> ExecuteImportViaTemplateAsync(ImportFile file, DirectoryTargetConfig targetConfig, bool startOptimization = false)
        {
            // Unlike the zip import guard, this guard returns a Failed ImportDetails rather than
            // null, so callers get an object they can check by State.
            if ((file == null) || (targetConfig == null) || ((targetConfig.Target != TargetType.IntelliDivide) && (targetConfig.Target != TargetType.IntelliDivideNesting) && (targetConfig.TargetAction == TargetActionType.Import)))
            {
                return new ImportDetails
                {
                    State = ImportState.Failed
                };
            }

            // The single file is wrapped in a new ImportFileInfo, because the service takes a
            // collection of files.
            ImportFileInfo info = new ImportFileInfo();
            info.Files.Add(file);

            // Machine, parameters and template ids are all read from the config, so ImportMachine,
            // ImportParameters and ImportTemplate must be non-null here or a
            // NullReferenceException is thrown.
            return await this._OptimizationServices.IDImportViaTemplateAsync(info, targetConfig.ImportMachine.Id, targetConfig.ImportParameters.Id, targetConfig.ImportTemplate.Id, startOptimization);
        }

        /// <inheritdoc/>
        public async Task<ImportDetails> ExecuteSendToPA(ImportFile file, DirectoryTargetConfig targetConfig)
        {
            if ((file == null) || (targetConfig == null) || (targetConfig.Target != TargetType.ProductionAssistCutting))
            {
                return new ImportDetails
                {
                    State = ImportState.Failed
                };
            }

            ImportFileInfo info = new ImportFileInfo();
            info.Files.Add(file);

            // The Id of this result is the one polled below, and this same object is returned,
            // marked Failed if the optimization does not reach Done.
            ImportDetails importResult = await this._OptimizationServices.IDSendToPAAsync(info, targetConfig.ImportTemplate.Id);

            // wait for optimization DONE before continuing
            DateTime timeoutLimit = DateTime.UtcNow.AddMinutes(10);
            OptimizationStateResponse optimizationState;
            bool timeoutReach;
            do
            {
                // The delay runs before each query, so the first state check happens about 5 s
                // after sending. With the 10 minute limit this allows roughly 120 polls, plus the
                // time spent in the calls themselves.
                await Task.Delay(TIMEOUT_RETRY);

                optimizationState = await this._OptimizationServices.IDGetOptimizationStateAsync(importResult.Id);

                // The timeout is evaluated after the query, so the state read on the last pass is
                // still used by the check below.
                timeoutReach = DateTime.UtcNow >= timeoutLimit;
            }
            // Any state other than Started, Queued, Creating or Optimizing ends the loop at once,
            // whether or not the limit has been reached.
            while (((optimizationState.State == OptimizationState.Started) || (optimizationState.State == OptimizationState.Queued)
                || (optimizationState.State == OptimizationState.Creating) || (optimizationState.State == OptimizationState.Optimizing))
                && !timeoutReach);

            // Set error if the optimization stay in Started, Optimizing or Creating for more than 10 minutes
            if (optimizationState.State != OptimizationState.Done)
            {
                importResult.State = ImportState.Failed;
                // The fixed timeout text is used only when the limit was reached and the service
                // reported no error. For example, a state that ends before the limit as anything
                // other than Done keeps the service's Error text, which may be empty.
                importResult.ErrorText = timeoutReach && string.IsNullOrEmpty(optimizationState.Error) ? "Send to productionAssist timeout." : optimizationState.Error;
            }

            return importResult;
        }

        /// <inheritdoc/>
        public async Task<ICollection<ImportTemplate>> GetImportTemplates(ApiGateway.Client.Optimization.ImportTemplateType templateType)
        {
            OptimizationImportTemplates templates = await this._OptimizationServices.IDGetTemplatesAsync(templateType).ConfigureAwait(false);
            // A null response or a null template list gives null. Otherwise ToList builds a new
            // list from the templates.
            return templates?.Templates?.ToList();
        }

        /// <inheritdoc/>
        public async Task<ICollection<ImportParameterMachine>> GetImportMachines()
        {
            OptimizationImportMachines machines = await this._OptimizationServices.IDGetMachinesAsync().ConfigureAwait(false);
            return machines?.Machines?.ToList();
        }

        /// <inheritdoc/>
        public async Task<ICollection<ImportParameter>> GetImportParameters()
        {
            OptimizationImportParameters parameters = await this._OptimizationServices.IDGetParametersAsync().ConfigureAwait(false);
            return parameters?.Parameters?.ToList();
        }

        /// <inheritdoc/>
        public async Task<(bool isValid, string errorMessage)> IsConfigurationValid(DirectoryTargetConfig directoryConfig)
        {
            if (directoryConfig == null)
            {
                return (false, Resources.Resources.InvalidConfigurationMessage);
            }

            // IntelliDivide zip imports use no template, machine or parameters, so nothing is
            // fetched from the service for them.
            if (((directoryConfig.Target == TargetType.IntelliDivide) || (directoryConfig.Target == TargetType.IntelliDivideNesting)) && (directoryConfig.TargetAction == TargetActionType.Import))
            {
                return (true, null);
            }

            // The template type is derived from the target action, so the configured template is
            // matched only against templates of that type.
            ICollection<ImportTemplate> templates = await this.GetImportTemplates(ApplicationLogic.GetTemplateTypeByTargetAction(directoryConfig.TargetAction)).ConfigureAwait(false);
            (bool isValid, string errorMessage) validationState = ValidateParameter(directoryConfig.ImportTemplate, templates, Resources.Resources.TemplateLabel);
            // Checks stop at the first failure, in the order template, machine, parameters, so
            // only one message is returned.
            if (!validationState.isValid)
            {
                return validationState;
            }

            // For productionAssist Cutting only the template is checked, which matches what
            // ExecuteSendToPA uses.
            if (directoryConfig.Target == TargetType.ProductionAssistCutting)
            {
                // no more valdiation need if send to PA
                return (true, null);
            }

            // Machines and parameters are fetched only after the template check passes, so a bad
            // template costs a single service call.
            ICollection<ImportParameterMachine> machines = await this.GetImportMachines().ConfigureAwait(false);
            validationState = ValidateParameter(directoryConfig.ImportMachine, machines, Resources.Resources.MachineLabel);
            if (!validationState.isValid)
            {
                return validationState;
            }

            ICollection<ImportParameter> parameters = await this.GetImportParameters().ConfigureAwait(false);
            validationState = ValidateParameter(directoryConfig.ImportParameters, parameters, Resources.Resources.ParametersLabel);
            if (!validationState.isValid)
            {
                return validationState;
            }

            return (true, null);
        }

        /// <summary>
        /// Returns valid when the configured item's Id equals the Id of any item in the list. It
        /// also returns valid when the list is null, for example when the service returned nothing.
        /// A null configured item gives a message built from the label, while an unmatched Id gives
        /// a message built from the item's Name. Templates and machines are passed in through this
        /// ImportParameter signature, so only Id and Name are compared or read.
        /// </summary>
        private static (bool isValid, string errorMessage) ValidateParameter(ImportParameter configParameter, IEnumerable<ImportParameter> parameters, string parameterLabel)
        {
            if (configParameter == null)
            {
                return (false, string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Resources.InvalidConfigurationParameterMessage, parameterLabel));
            }
            else if ((parameters == null) || !parameters.All(p => p.Id != configParameter.Id))
            {
                return (true, null);
            }

            return (false, string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.Resources.InvalidConfigurationParameterMessage, configParameter.Name));
        }

    }
}
