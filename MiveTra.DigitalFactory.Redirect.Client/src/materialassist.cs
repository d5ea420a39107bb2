/*
 * Exposes seven links as cached properties filled from the plain template in the constructor: five
 * keyed materialassist_ plus materialassistBoards_quickstart and materialassistEdge_quickstart.
 * Each Get method returns its cached property for a null or empty language. Otherwise it formats
 * the stored language template with its own key literal and the URI-escaped language. The key
 * literals are written out twice, once in the constructor and once in the getter, and must stay
 * equal.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class materialassist
    {
        protected string _urlFormatStringWithLang;

        public materialassist() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        /// <summary>
        /// Templates are not checked. A plain template without {0} gives all seven properties the
        /// same text, because string.Format ignores an argument that has no placeholder.
        /// </summary>
        public materialassist(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            materialassist_docs = string.Format(urlFormatString, "materialassist_docs");
            materialassist_legal_info = string.Format(urlFormatString, "materialassist_legal_info");
            materialassist_news = string.Format(urlFormatString, "materialassist_news");
            materialassist_quickstart = string.Format(urlFormatString, "materialassist_quickstart");
            materialassist_terms = string.Format(urlFormatString, "materialassist_terms");
            materialassistBoards_quickstart = string.Format(urlFormatString, "materialassistBoards_quickstart");
            materialassistEdge_quickstart = string.Format(urlFormatString, "materialassistEdge_quickstart");
        }

        public string materialassist_docs { get; }

        public string Getmaterialassist_docs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassist_docs;
            }
            // Lang "de" gives the template filled with materialassist_docs and de, and each call
            // allocates a new string.
            return string.Format(_urlFormatStringWithLang, "materialassist_docs", System.Uri.EscapeDataString(lang));
        }

        public string materialassist_legal_info { get; }

        public string Getmaterialassist_legal_info(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassist_legal_info;
            }
            // A null lang takes the early return and never reaches EscapeDataString, which would
            // throw ArgumentNullException on null.
            return string.Format(_urlFormatStringWithLang, "materialassist_legal_info", System.Uri.EscapeDataString(lang));
        }

        public string materialassist_news { get; }

        public string Getmaterialassist_news(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassist_news;
            }
            return string.Format(_urlFormatStringWithLang, "materialassist_news", System.Uri.EscapeDataString(lang));
        }

        public string materialassist_quickstart { get; }

        public string Getmaterialassist_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassist_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "materialassist_quickstart", System.Uri.EscapeDataString(lang));
        }

        public string materialassist_terms { get; }

        public string Getmaterialassist_terms(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassist_terms;
            }
            // Escaping also covers non-ASCII: lang "ü" is encoded as its UTF-8 bytes, %C3%BC.
            return string.Format(_urlFormatStringWithLang, "materialassist_terms", System.Uri.EscapeDataString(lang));
        }

        public string materialassistBoards_quickstart { get; }

        public string GetmaterialassistBoards_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassistBoards_quickstart;
            }
            // The key mixes case, and string.Format copies it exactly, so the URL keeps the casing
            // as written.
            return string.Format(_urlFormatStringWithLang, "materialassistBoards_quickstart", System.Uri.EscapeDataString(lang));
        }

        public string materialassistEdge_quickstart { get; }

        public string GetmaterialassistEdge_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialassistEdge_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "materialassistEdge_quickstart", System.Uri.EscapeDataString(lang));
        }

        /// <summary>
        /// Shared instance created once during type initialization from the parameterless
        /// constructor.
        /// </summary>
        public static materialassist Default { get; } = new materialassist();
    }
}
