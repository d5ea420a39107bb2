/*
 * Connection settings for storage import, all strings, one for each ControlScope value except
 * None. Each is marked nullable, so XmlSerializer writes a null one as an explicit nil element
 * instead of leaving it out.
 */
using System.Xml.Serialization;

namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class StorageImportParameters
    {
        [XmlElement(IsNullable = true)]
        public string Authentication { get; set; }


        [XmlElement(IsNullable = true)]
        public string Server { get; set; }


        [XmlElement(IsNullable = true)]
        public string User { get; set; }


        [XmlElement(IsNullable = true)]
        public string Password { get; set; }


        [XmlElement(IsNullable = true)]
        public string Database { get; set; }


        [XmlElement(IsNullable = true)]
        public string UnitSystem { get; set; }
    }
}
