/*
 * Contract for production imports: a zip upload, a template-based import, state lookup by
 * correlation id, and the template list. Unlike the optimization service, GetImportTemplates takes
 * no template type.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace MiveTra.DigitalFactory.FileWatcher.Model.Interfaces
{
    public interface IProductionImportService
    {
        Task<string> ExecuteZipImportAsync(Stream file, DirectoryTargetConfig targetConfig);


        Task<ImportDetails> GetImportStateAsync(string correlationId, DirectoryTargetConfig targetConfig);


        Task<ImportDetails> ExecuteTemplateImportAsync(ImportFile file, DirectoryTargetConfig targetConfig);

        Task<ICollection<ImportTemplate>> GetImportTemplates();
    }
}
