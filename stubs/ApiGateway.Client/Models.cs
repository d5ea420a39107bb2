// Stand-in for the gateway client's model types: only the members that the project's code uses.
using System;
using System.Collections.Generic;
using System.IO;

namespace MiveTra.DigitalFactory.ApiGateway.Client
{
    public enum GatewayActionGroup { IndustryDigitalization, ProductionFeedback, Optimization, Nesting, Materialmanagement }

    public class GatewayActionGroupEntry
    {
        public GatewayActionGroup ActionGroup { get; set; }
    }

    public class GatewayTokenInformation
    {
        public string SubscriptionName { get; set; }

        public IList<GatewayActionGroupEntry> ActionGroups { get; set; } = new List<GatewayActionGroupEntry>();
    }

    public enum OptimizationImportType { CuttingIKP, NestingIKP }

    public class ImportParameter
    {
        public string Id { get; set; }

        public string Name { get; set; }

        public OptimizationImportType ImportType { get; set; }
    }

    public class ImportTemplate : ImportParameter
    {
        public string FileExtension { get; set; }
    }

    public class ImportParameterMachine : ImportParameter
    {
        public bool IsProductionAssist { get; set; }
    }

    public class FeedbackWorkplace
    {
        public string Id { get; set; }

        public string DisplayName { get; set; }
    }

    public enum ImportState { Queued, Processing, Success, Failed }

    public class ImportDetails
    {
        public string Id { get; set; }

        public string CorrelationId { get; set; }

        public ImportState State { get; set; }

        public string ErrorText { get; set; }

        public string Link { get; set; }
    }

    public class ImportFile
    {
        public string Name { get; set; }

        public Stream Stream { get; set; }
    }

    public class ImportFileInfo
    {
        public IList<ImportFile> Files { get; } = new List<ImportFile>();
    }

    public class GetImportTemplatesResult
    {
        public ICollection<ImportTemplate> Templates { get; set; }
    }

    public class GetFeedbackWorkplacesResult
    {
        public ICollection<FeedbackWorkplace> Workplaces { get; set; }
    }

    public class FeedbackIdentification
    {
        public string Barcode { get; set; }
    }

    public class WorkplaceFeedback
    {
        public FeedbackIdentification Identification { get; set; }

        public long Quantity { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public class FeedbackRequest
    {
        public IList<WorkplaceFeedback> Feedbacks { get; } = new List<WorkplaceFeedback>();
    }

    public enum FeedbackState { Ok, Warning, Error, Failed }

    public class WorkplaceFeedbackResult
    {
        public string ErrorDetails { get; set; }
    }

    public class FeedbackResult
    {
        public FeedbackState State { get; set; }

        public string ErrorText { get; set; }

        public IList<WorkplaceFeedbackResult> Feedbacks { get; set; } = new List<WorkplaceFeedbackResult>();
    }

    public enum UnitSystem { Metric, Imperial }

    public enum InventoryType { Cuttingplan }

    public enum ImportMode { Synchronized }

    public class ImportMaterialType
    {
        public string TypeCode { get; set; }

        public int Quantity { get; set; }

        public string MaterialCode { get; set; }

        public string Decor { get; set; }

        public int? Length { get; set; }

        public int? Width { get; set; }

        public int? Thickness { get; set; }

        public string Grain { get; set; }

        public double? Cost { get; set; }

        public string Barcode { get; set; }
    }

    public class ImportAllocation
    {
        public string TypeCode { get; set; }

        public int Quantity { get; set; }
    }

    public class ImportMaterialInstance
    {
        public string TypeCode { get; set; }

        public int Quantity { get; set; }

        public string WorkstationName { get; set; }
    }

    public class ImportInventoryRequest
    {
        public UnitSystem UnitSystem { get; set; }

        public string StorageSystemName { get; set; }

        public InventoryType InventoryType { get; set; }

        public ImportMode ImportMode { get; set; }

        public IList<ImportMaterialType> Materials { get; set; }

        public IList<ImportAllocation> Allocations { get; set; }

        public IEnumerable<ImportMaterialInstance> Instances { get; set; }
    }

    public class ImportResult
    {
        public int MaterialsCount { get; set; }

        public int AllocationsCount { get; set; }

        public int InstancesCount { get; set; }
    }
}

namespace MiveTra.DigitalFactory.ApiGateway.Client.Optimization
{
    public enum ImportTemplateType { Cutting, Nesting }

    public enum OptimizationState { Queued, Started, Creating, Optimizing, Done, Error }

    public class OptimizationStateResponse
    {
        public OptimizationState State { get; set; }

        public string Error { get; set; }
    }

    public class OptimizationImportTemplates
    {
        public IEnumerable<ImportTemplate> Templates { get; set; }
    }

    public class OptimizationImportMachines
    {
        public IEnumerable<ImportParameterMachine> Machines { get; set; }
    }

    public class OptimizationImportParameters
    {
        public IEnumerable<ImportParameter> Parameters { get; set; }
    }
}
