/*
 * Builds two links, keyed newsdialog_docs and newsdialog_rss. Both plain versions are formatted
 * once in the constructor, and each Get method either returns its cached one or formats the stored
 * language template with its key and the URI-escaped lang.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class newsdialog
    {
        protected string _urlFormatStringWithLang;

        public newsdialog() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        public newsdialog(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            newsdialog_docs = string.Format(urlFormatString, "newsdialog_docs");
            newsdialog_rss = string.Format(urlFormatString, "newsdialog_rss");
        }

        public string newsdialog_docs { get; }

        public string Getnewsdialog_docs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return newsdialog_docs;
            }
            return string.Format(_urlFormatStringWithLang, "newsdialog_docs", System.Uri.EscapeDataString(lang));
        }

        public string newsdialog_rss { get; }

        public string Getnewsdialog_rss(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return newsdialog_rss;
            }
            // Lang "de-CH" passes through EscapeDataString unchanged, so {1} becomes de-CH.
            return string.Format(_urlFormatStringWithLang, "newsdialog_rss", System.Uri.EscapeDataString(lang));
        }

        /// <summary>
        /// A single shared instance built once with the built-in templates.
        /// </summary>
        public static newsdialog Default { get; } = new newsdialog();
    }
}
