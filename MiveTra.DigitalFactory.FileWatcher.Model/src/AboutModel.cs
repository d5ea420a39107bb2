/*
 * Plain data holder for application information, with the legal details kept in a nested
 * LegalSettings object.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class AboutModel
    {
        public string Version { get; set; }

        public string Customer { get; set; }

        public string Environment { get; set; }

        public string Language { get; set; }

        public LegalSettings Legal { get; set; }
    }
}
