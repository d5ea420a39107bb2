/*
 * Turns the key mmr_docs into a link by filling URL templates. The constructor formats the plain
 * link once, and Getmmr_docs formats a language variant from the second template on each call.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class MmrLinks
    {
        protected string _urlFormatStringWithLang;

        public MmrLinks() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        public MmrLinks(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            mmr_docs = string.Format(urlFormatString, "mmr_docs");
        }

        public string mmr_docs { get; }

        public string Getmmr_docs(string lang)
        {
            // A null or empty lang falls back to the cached plain link, but a whitespace lang such
            // as " " is not empty and gets escaped instead.
            if (string.IsNullOrEmpty(lang))
            {
                return mmr_docs;
            }
            return string.Format(_urlFormatStringWithLang, "mmr_docs", System.Uri.EscapeDataString(lang));
        }

        public static MmrLinks Default { get; } = new MmrLinks();
    }
}
