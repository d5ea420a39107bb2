/*
 * Exposes one link, keyed cabinetCreator_quickstart. The constructor fills the plain template
 * once, and GetcabinetCreator_quickstart either returns that cached string or fills the language
 * template with the key and the URI-escaped language.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class cabinetCreator
    {
        protected string _urlFormatStringWithLang;

        public cabinetCreator() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        public cabinetCreator(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            cabinetCreator_quickstart = string.Format(urlFormatString, "cabinetCreator_quickstart");
        }

        public string cabinetCreator_quickstart { get; }

        public string GetcabinetCreator_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return cabinetCreator_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "cabinetCreator_quickstart", System.Uri.EscapeDataString(lang));
        }

        /// <summary>
        /// Created once with the built-in templates, so every caller of Default shares the same
        /// instance and the same strings.
        /// </summary>
        public static cabinetCreator Default { get; } = new cabinetCreator();
    }
}
