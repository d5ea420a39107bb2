/*
 * Contract for sending files to optimization targets and reading their state back, plus the
 * lookups that fill the template, machine and parameter choices. The zip import yields a string,
 * while the other imports yield ImportDetails; GetImportStateAsync looks up state by a correlation
 * id.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using MiveTra.DigitalFactory.ApiGateway.Client.Optimization;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IOptimizationImportService
    {
        Task<string> ExecuteZipImportAsync(Stream file, DirectoryTargetConfig targetConfig);


        Task<ImportDetails> GetImportStateAsync(string correlationId, DirectoryTargetConfig targetConfig);


        /// <summary>
        /// startOptimization defaults to false when omitted.
        /// </summary>
        Task<ImportDetails> ExecuteImportViaTemplateAsync(
            ImportFile file, DirectoryTargetConfig targetConfig, bool startOptimization = false);


        Task<ImportDetails> ExecuteSendToPA(ImportFile file, DirectoryTargetConfig targetConfig);


        Task<ICollection<ImportTemplate>> GetImportTemplates(ImportTemplateType templateType);


        Task<ICollection<ImportParameterMachine>> GetImportMachines();


        Task<ICollection<ImportParameter>> GetImportParameters();


        /// <summary>
        /// Returns a tuple: a validity flag and an error message to go with it.
        /// </summary>
        Task<(bool isValid, string errorMessage)> IsConfigurationValid(DirectoryTargetConfig directoryConfig);
    }
}
