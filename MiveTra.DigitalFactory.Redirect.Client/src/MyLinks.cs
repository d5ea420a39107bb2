/*
 * Holds two precomputed links, keyed my_docs and my_quickstart, made by filling {0} of the plain
 * template in the constructor. The lang-taking getters build a variant from the stored second
 * template, where {0} is the key and {1} the escaped language.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class MyLinks
    {
        protected string _urlFormatStringWithLang;

        public MyLinks() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        /// <summary>
        /// Both templates come from the caller. The plain one is used only here, so a {1} in it
        /// makes string.Format throw FormatException, while the second template is first read by a
        /// getter.
        /// </summary>
        public MyLinks(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            my_docs = string.Format(urlFormatString, "my_docs");
            my_quickstart = string.Format(urlFormatString, "my_quickstart");
        }

        public string my_docs { get; }

        public string Getmy_docs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return my_docs;
            }
            return string.Format(_urlFormatStringWithLang, "my_docs", System.Uri.EscapeDataString(lang));
        }

        public string my_quickstart { get; }

        public string Getmy_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return my_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "my_quickstart", System.Uri.EscapeDataString(lang));
        }

        public static MyLinks Default { get; } = new MyLinks();
    }
}
