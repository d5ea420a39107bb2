/*
 * Three legal text fields, held by AboutModel.Legal.
 */
namespace MiveTra.DigitalFactory.FileWatcher.Model
{
    public class LegalSettings
    {
        public string Responsible { get; set; }

        public string Ceo { get; set; }

        public string CourtLocation { get; set; }
    }
}
