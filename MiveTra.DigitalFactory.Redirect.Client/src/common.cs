/*
 * Collects nine general links, each built from a fixed key. The constructor fills {0} of the plain
 * template with every key, and each Get method either hands back that cached string or formats the
 * stored language template with the same key and the URI-escaped language. The key literal, not
 * the member name, is what lands in the URL, so Docs carries "docs" and drabero_start is returned
 * by Gettapio_start. Default is a shared instance made with the built-in templates.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class common
    {
        /// <summary>
        /// Only the Get methods read this, so a bad template here surfaces on the first call with a
        /// non-empty lang rather than at construction.
        /// </summary>
        protected string _urlFormatStringWithLang;

        public common() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        /// <summary>
        /// Every key is formatted here, so a null urlFormatString makes string.Format throw
        /// ArgumentNullException before any link exists.
        /// </summary>
        public common(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            addtapiouser = string.Format(urlFormatString, "addtapiouser");
            // The key is lowercase docs although the property is Docs, and Getdocs uses the same
            // lowercase key.
            Docs = string.Format(urlFormatString, "docs");
            file_watcher = string.Format(urlFormatString, "file_watcher");
            file_watcher_legal = string.Format(urlFormatString, "file_watcher_legal");
            generalFaq = string.Format(urlFormatString, "generalFaq");
            hotToUpdate = string.Format(urlFormatString, "hotToUpdate");
            imprint = string.Format(urlFormatString, "imprint");
            policy = string.Format(urlFormatString, "policy");
            drabero_start = string.Format(urlFormatString, "drabero_start");
        }

        public string addtapiouser { get; }

        public string Getaddtapiouser(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return addtapiouser;
            }
            return string.Format(_urlFormatStringWithLang, "addtapiouser", System.Uri.EscapeDataString(lang));
        }

        public string Docs { get; }

        /// <summary>
        /// Example: lang "de" fills {0} with docs and {1} with de, while lang "en us" gives en%20us
        /// because EscapeDataString turns the space into %20.
        /// </summary>
        public string Getdocs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return Docs;
            }
            return string.Format(_urlFormatStringWithLang, "docs", System.Uri.EscapeDataString(lang));
        }

        public string file_watcher { get; }

        public string Getfile_watcher(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return file_watcher;
            }
            return string.Format(_urlFormatStringWithLang, "file_watcher", System.Uri.EscapeDataString(lang));
        }

        public string file_watcher_legal { get; }

        public string Getfile_watcher_legal(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return file_watcher_legal;
            }
            return string.Format(_urlFormatStringWithLang, "file_watcher_legal", System.Uri.EscapeDataString(lang));
        }

        public string generalFaq { get; }

        public string GetgeneralFaq(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return generalFaq;
            }
            return string.Format(_urlFormatStringWithLang, "generalFaq", System.Uri.EscapeDataString(lang));
        }

        public string hotToUpdate { get; }

        public string GethotToUpdate(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return hotToUpdate;
            }
            return string.Format(_urlFormatStringWithLang, "hotToUpdate", System.Uri.EscapeDataString(lang));
        }

        public string imprint { get; }

        public string Getimprint(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return imprint;
            }
            return string.Format(_urlFormatStringWithLang, "imprint", System.Uri.EscapeDataString(lang));
        }

        public string policy { get; }

        public string Getpolicy(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return policy;
            }
            return string.Format(_urlFormatStringWithLang, "policy", System.Uri.EscapeDataString(lang));
        }

        public string drabero_start { get; }

        /// <summary>
        /// Reads drabero_start and formats the key drabero_start, matching the property set in the
        /// constructor.
        /// </summary>
        public string Gettapio_start(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return drabero_start;
            }
            return string.Format(_urlFormatStringWithLang, "drabero_start", System.Uri.EscapeDataString(lang));
        }

        public static common Default { get; } = new common();
    }
}
