/*
 * Exposes six links: five keyed materialmanager_ and one keyed materialManagerAdvanced_quickstart.
 * The constructor formats every key into the plain template once and stores the language template
 * for later. Each Get method returns its cached property when lang is null or empty, and otherwise
 * fills the language template with the key and the escaped language. Default is one shared
 * instance with the built-in templates.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class materialmanager
    {
        protected string _urlFormatStringWithLang;

        public materialmanager() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        /// <summary>
        /// The order of the six assignments does not matter, because each depends only on
        /// urlFormatString and its own key.
        /// </summary>
        public materialmanager(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            materialmanager_docs = string.Format(urlFormatString, "materialmanager_docs");
            materialmanager_legal_info = string.Format(urlFormatString, "materialmanager_legal_info");
            materialmanager_news = string.Format(urlFormatString, "materialmanager_news");
            materialmanager_quickstart = string.Format(urlFormatString, "materialmanager_quickstart");
            materialmanager_terms = string.Format(urlFormatString, "materialmanager_terms");
            // This key's casing differs from the other five, with an uppercase M, and it is copied
            // into the URL unchanged.
            materialManagerAdvanced_quickstart = string.Format(urlFormatString, "materialManagerAdvanced_quickstart");
        }

        public string materialmanager_docs { get; }

        public string Getmaterialmanager_docs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialmanager_docs;
            }
            // Lang "es" yields the language template with materialmanager_docs as {0} and es as
            // {1}.
            return string.Format(_urlFormatStringWithLang, "materialmanager_docs", System.Uri.EscapeDataString(lang));
        }

        public string materialmanager_legal_info { get; }

        public string Getmaterialmanager_legal_info(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialmanager_legal_info;
            }
            return string.Format(_urlFormatStringWithLang, "materialmanager_legal_info", System.Uri.EscapeDataString(lang));
        }

        public string materialmanager_news { get; }

        public string Getmaterialmanager_news(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialmanager_news;
            }
            // The language link is rebuilt on every call; only the plain link is cached.
            return string.Format(_urlFormatStringWithLang, "materialmanager_news", System.Uri.EscapeDataString(lang));
        }

        public string materialmanager_quickstart { get; }

        public string Getmaterialmanager_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialmanager_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "materialmanager_quickstart", System.Uri.EscapeDataString(lang));
        }

        public string materialmanager_terms { get; }

        public string Getmaterialmanager_terms(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialmanager_terms;
            }
            // Lang " " is not empty, so it becomes %20 rather than falling back to the plain link.
            return string.Format(_urlFormatStringWithLang, "materialmanager_terms", System.Uri.EscapeDataString(lang));
        }

        public string materialManagerAdvanced_quickstart { get; }

        public string GetmaterialManagerAdvanced_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return materialManagerAdvanced_quickstart;
            }
            // Uses the same mixed-case key as the constructor, so the plain and language links
            // share one key.
            return string.Format(_urlFormatStringWithLang, "materialManagerAdvanced_quickstart", System.Uri.EscapeDataString(lang));
        }

        public static materialmanager Default { get; } = new materialmanager();
    }
}
