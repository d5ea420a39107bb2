/*
 * Describes one watched directory: its path, the target and action its files go to, the
 * after-upload file action, and the per-action settings such as workplace, template, machine,
 * parameters and storage connection. Enum fields start at None (-1) until set. The settings marked
 * IsNullable are written by XmlSerializer as explicit nil elements when null, instead of being
 * left out.
 */
using MiveTra.DigitalFactory.ApiGateway.Client;
using System.Xml.Serialization;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class DirectoryTargetConfig
    {
        public string Id { get; set; }

        public string Directory { get; set; }

        public TargetType Target { get; set; } = TargetType.None;

        public TargetActionType TargetAction { get; set; } = TargetActionType.None;

        [XmlElement(IsNullable = true)]
        public GatewayActionGroup? ActionGroup { get; set; }

        [XmlElement(IsNullable = true)]
        public FeedbackWorkplace FeedbackWorkplace { get; set; }

        [XmlElement(IsNullable = true)]
        public ImportTemplate ImportTemplate { get; set; }

        [XmlElement(IsNullable = true)]
        public ImportParameterMachine ImportMachine { get; set; }

        [XmlElement(IsNullable = true)]
        public ImportParameter ImportParameters { get; set; }

        public FileActionType AfterUploadAction { get; set; } = FileActionType.None;

        /// <summary>
        /// Defaults to 31 when the serialized data omits it, because XmlSerializer runs this
        /// initializer in the parameterless constructor and then sets only the elements it finds.
        /// </summary>
        public int FeedbackPpsBarcodeIdColumn { get; set; } = 31;

        [XmlElement(IsNullable = true)]
        public StorageImportParameters StorageImportParameters { get; set; }
    }
}
