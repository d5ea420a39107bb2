// Stand-in for the gateway client's services and the cloud services behind them. The caller's
// token is read back from the HttpClient's Basic Authorization header, and every answer is
// computed in-process from the request and from gateway.json, which ships beside this assembly.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using MiveTra.DigitalFactory.ApiGateway.Client.Interfaces;
using MiveTra.DigitalFactory.ApiGateway.Client.Optimization;
using Newtonsoft.Json;

namespace MiveTra.DigitalFactory.ApiGateway.Client.Interfaces
{
    public interface IProductionServices
    {
        Task<ImportDetails> PMImportAsync(Stream file);

        Task<ImportDetails> PMGetImportStateAsync(string correlationId);

        Task<ImportDetails> PMImportViaTemplateAsync(ImportFileInfo info, string templateId);

        Task<GetImportTemplatesResult> PMGetTemplatesAsync();

        Task<GetFeedbackWorkplacesResult> PMGetFeedbackWorkplaces();

        Task<FeedbackResult> PMWorkplaceFeedback(string workplaceId, FeedbackRequest feedbackRequest);
    }

    public interface IOptimizationServices
    {
        Task<ImportDetails> IDImportAsync(Stream file);

        Task<ImportDetails> IDGetImportStateAsync(string correlationId);

        Task<ImportDetails> IDImportViaTemplateAsync(ImportFileInfo info, string machineId, string parametersId, string templateId, bool startOptimization);

        Task<ImportDetails> IDSendToPAAsync(ImportFileInfo info, string templateId);

        Task<OptimizationStateResponse> IDGetOptimizationStateAsync(string id);

        Task<OptimizationImportTemplates> IDGetTemplatesAsync(ImportTemplateType templateType);

        Task<OptimizationImportMachines> IDGetMachinesAsync();

        Task<OptimizationImportParameters> IDGetParametersAsync();
    }

    public interface IMaterialsService
    {
        Task<ImportResult> ImportInventory(ImportInventoryRequest request);
    }
}

namespace MiveTra.DigitalFactory.ApiGateway.Client.Services
{
    public interface ICommonServices
    {
        Task<GatewayTokenInformation> GetTokenInformationAsync();
    }

    /// <summary>
    /// What gateway.json holds: the known tokens and the entries the services answer with.
    /// </summary>
    internal class GatewayData
    {
        public Dictionary<string, GatewayTokenInformation> Tokens { get; set; }

        public List<ImportTemplate> ProductionTemplates { get; set; }

        public Dictionary<ImportTemplateType, List<ImportTemplate>> OptimizationTemplates { get; set; }

        public List<ImportParameterMachine> Machines { get; set; }

        public List<ImportParameter> Parameters { get; set; }

        public List<FeedbackWorkplace> Workplaces { get; set; }
    }

    public abstract class GatewayService
    {
        private class Job
        {
            public ImportDetails Result;
            public int StateQueries;
            public bool SentToProductionAssist;
        }

        private static readonly ConcurrentDictionary<string, Job> _Jobs = new ConcurrentDictionary<string, Job>();

        private static readonly Lazy<GatewayData> _Data = new Lazy<GatewayData>(() => JsonConvert.DeserializeObject<GatewayData>(
            File.ReadAllText(Path.Combine(Path.GetDirectoryName(typeof(GatewayService).Assembly.Location), "gateway.json"))));

        private readonly HttpClient _HttpClient;

        protected GatewayService(HttpClient httpClient)
        {
            _HttpClient = httpClient;
        }

        /// <summary>
        /// The data file for a known token; an unknown or empty token is refused as the gateway
        /// would refuse the request.
        /// </summary>
        internal GatewayData Authorize(out GatewayTokenInformation tokenInformation)
        {
            var data = _Data.Value;
            var credential = Encoding.UTF8.GetString(Convert.FromBase64String(_HttpClient.DefaultRequestHeaders.Authorization?.Parameter ?? string.Empty));
            var token = credential.Substring(credential.IndexOf(':') + 1);
            if (string.IsNullOrEmpty(token) || !data.Tokens.TryGetValue(token, out tokenInformation))
            {
                throw new HttpRequestException("Response status code does not indicate success: 401 (Unauthorized).");
            }

            return data;
        }

        internal GatewayData Authorize() => Authorize(out _);

        internal static ImportDetails StartZipImport(Stream file)
        {
            string error = null;
            try
            {
                using (var archive = new ZipArchive(file, ZipArchiveMode.Read, true))
                {
                    if (archive.Entries.Count == 0)
                    {
                        error = "The archive holds no files.";
                    }
                }
            }
            catch (InvalidDataException e)
            {
                error = "The file is not a zip archive: " + e.Message;
            }

            var id = Guid.NewGuid().ToString();
            _Jobs[id] = new Job { Result = new ImportDetails { CorrelationId = id, State = error == null ? ImportState.Success : ImportState.Failed, ErrorText = error } };
            return new ImportDetails { CorrelationId = id, State = ImportState.Queued };
        }

        /// <summary>
        /// A zip import is Processing at its first state query and has its result at the next.
        /// </summary>
        internal static ImportDetails GetImportState(string correlationId)
        {
            if (correlationId == null || !_Jobs.TryGetValue(correlationId, out var job))
            {
                return new ImportDetails { CorrelationId = correlationId, State = ImportState.Failed, ErrorText = $"Unknown import '{correlationId}'." };
            }

            return job.StateQueries++ == 0 ? new ImportDetails { CorrelationId = correlationId, State = ImportState.Processing } : job.Result;
        }

        /// <summary>
        /// Imports the file through a known template whose extension it has; the first reason to
        /// refuse it, the caller's own included, makes the import Failed.
        /// </summary>
        internal ImportDetails ImportViaTemplate(ImportFileInfo info, string templateId, IEnumerable<ImportTemplate> templates, string refusal = null, bool sentToProductionAssist = false)
        {
            var template = templates.FirstOrDefault(t => t.Id == templateId);
            var file = info?.Files.FirstOrDefault();
            var extension = Path.GetExtension(file?.Name ?? string.Empty).TrimStart('.');
            var error = template == null ? $"Unknown template '{templateId}'."
                : refusal
                ?? (!string.Equals(extension, template.FileExtension, StringComparison.OrdinalIgnoreCase) ? $"The file '{file?.Name}' does not fit the template '{template.Name}' ({template.FileExtension})." : null)
                ?? (file.Stream == null || file.Stream.ReadByte() < 0 ? $"The file '{file.Name}' is empty." : null);
            if (error != null)
            {
                return new ImportDetails { State = ImportState.Failed, ErrorText = error };
            }

            var id = Guid.NewGuid().ToString();
            var result = new ImportDetails { Id = id, State = ImportState.Success, Link = new Uri(_HttpClient.BaseAddress ?? new Uri("http://localhost/"), "jobs/" + id).ToString() };
            _Jobs[id] = new Job { Result = result, SentToProductionAssist = sentToProductionAssist };
            return result;
        }

        internal static OptimizationStateResponse GetOptimizationState(string id)
        {
            return id != null && _Jobs.TryGetValue(id, out var job) && job.SentToProductionAssist
                ? new OptimizationStateResponse { State = OptimizationState.Done }
                : new OptimizationStateResponse { State = OptimizationState.Error, Error = $"Unknown optimization job '{id}'." };
        }
    }

    public class CommonServices : GatewayService, ICommonServices
    {
        public CommonServices(HttpClient httpClient) : base(httpClient)
        {
        }

        public Task<GatewayTokenInformation> GetTokenInformationAsync()
        {
            Authorize(out var tokenInformation);
            return Task.FromResult(tokenInformation);
        }
    }

    public class ProductionServices : GatewayService, IProductionServices
    {
        public ProductionServices(HttpClient httpClient) : base(httpClient)
        {
        }

        public Task<ImportDetails> PMImportAsync(Stream file)
        {
            Authorize();
            return Task.FromResult(StartZipImport(file));
        }

        public Task<ImportDetails> PMGetImportStateAsync(string correlationId)
        {
            Authorize();
            return Task.FromResult(GetImportState(correlationId));
        }

        public Task<ImportDetails> PMImportViaTemplateAsync(ImportFileInfo info, string templateId)
        {
            return Task.FromResult(ImportViaTemplate(info, templateId, Authorize().ProductionTemplates));
        }

        public Task<GetImportTemplatesResult> PMGetTemplatesAsync()
        {
            return Task.FromResult(new GetImportTemplatesResult { Templates = Authorize().ProductionTemplates });
        }

        public Task<GetFeedbackWorkplacesResult> PMGetFeedbackWorkplaces()
        {
            return Task.FromResult(new GetFeedbackWorkplacesResult { Workplaces = Authorize().Workplaces });
        }

        /// <summary>
        /// Each feedback needs a barcode and a quantity above 0; refused feedbacks are listed with
        /// their reason, and the state says whether some, none or all were taken.
        /// </summary>
        public Task<FeedbackResult> PMWorkplaceFeedback(string workplaceId, FeedbackRequest feedbackRequest)
        {
            if (Authorize().Workplaces.All(w => w.Id != workplaceId))
            {
                return Task.FromResult(new FeedbackResult { State = FeedbackState.Error, ErrorText = $"The workplace {workplaceId} is unknown." });
            }

            var refused = feedbackRequest.Feedbacks
                .Where(f => string.IsNullOrEmpty(f.Identification?.Barcode) || f.Quantity <= 0)
                .Select(f => new WorkplaceFeedbackResult { ErrorDetails = $"Barcode '{f.Identification?.Barcode}' with quantity {f.Quantity} was refused." })
                .ToList();
            var result = new FeedbackResult { State = FeedbackState.Ok, Feedbacks = refused };
            if (refused.Count > 0)
            {
                result.State = refused.Count < feedbackRequest.Feedbacks.Count ? FeedbackState.Warning : FeedbackState.Error;
                result.ErrorText = $"{refused.Count} of {feedbackRequest.Feedbacks.Count} feedbacks were refused.";
            }

            return Task.FromResult(result);
        }
    }

    public class OptimizationServices : GatewayService, IOptimizationServices
    {
        public OptimizationServices(HttpClient httpClient) : base(httpClient)
        {
        }

        public Task<ImportDetails> IDImportAsync(Stream file)
        {
            Authorize();
            return Task.FromResult(StartZipImport(file));
        }

        public Task<ImportDetails> IDGetImportStateAsync(string correlationId)
        {
            Authorize();
            return Task.FromResult(GetImportState(correlationId));
        }

        public Task<ImportDetails> IDImportViaTemplateAsync(ImportFileInfo info, string machineId, string parametersId, string templateId, bool startOptimization)
        {
            var data = Authorize();
            var refusal = data.Machines.All(m => m.Id != machineId) ? $"Unknown machine '{machineId}'."
                : data.Parameters.All(p => p.Id != parametersId) ? $"Unknown parameters '{parametersId}'." : null;
            return Task.FromResult(ImportViaTemplate(info, templateId, data.OptimizationTemplates.Values.SelectMany(t => t), refusal));
        }

        public Task<ImportDetails> IDSendToPAAsync(ImportFileInfo info, string templateId)
        {
            return Task.FromResult(ImportViaTemplate(info, templateId, Authorize().OptimizationTemplates.Values.SelectMany(t => t), sentToProductionAssist: true));
        }

        public Task<OptimizationStateResponse> IDGetOptimizationStateAsync(string id)
        {
            Authorize();
            return Task.FromResult(GetOptimizationState(id));
        }

        public Task<OptimizationImportTemplates> IDGetTemplatesAsync(ImportTemplateType templateType)
        {
            Authorize().OptimizationTemplates.TryGetValue(templateType, out var templates);
            return Task.FromResult(new OptimizationImportTemplates { Templates = templates ?? new List<ImportTemplate>() });
        }

        public Task<OptimizationImportMachines> IDGetMachinesAsync()
        {
            return Task.FromResult(new OptimizationImportMachines { Machines = Authorize().Machines });
        }

        public Task<OptimizationImportParameters> IDGetParametersAsync()
        {
            return Task.FromResult(new OptimizationImportParameters { Parameters = Authorize().Parameters });
        }
    }

    public class MaterialsService : GatewayService, IMaterialsService
    {
        public MaterialsService(HttpClient httpClient) : base(httpClient)
        {
        }

        public Task<ImportResult> ImportInventory(ImportInventoryRequest request)
        {
            Authorize();
            if (request?.Materials == null || request.Materials.Count == 0)
            {
                throw new HttpRequestException("Response status code does not indicate success: 400 (Bad Request): no materials.");
            }

            return Task.FromResult(new ImportResult
            {
                MaterialsCount = request.Materials.Count,
                AllocationsCount = request.Allocations?.Count ?? 0,
                InstancesCount = request.Instances?.Count() ?? 0
            });
        }
    }
}
