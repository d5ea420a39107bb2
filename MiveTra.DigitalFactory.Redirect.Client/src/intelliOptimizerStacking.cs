/*
 * Produces the intelliOptimizerStacking_quickstart link in two forms. A plain version is formatted
 * once from the first template when the object is built, and a language version is formatted on
 * every call from the second template, with the key as {0} and the escaped language as {1}.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class intelliOptimizerStacking
    {
        protected string _urlFormatStringWithLang;

        public intelliOptimizerStacking() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        public intelliOptimizerStacking(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            intelliOptimizerStacking_quickstart = string.Format(urlFormatString, "intelliOptimizerStacking_quickstart");
        }

        public string intelliOptimizerStacking_quickstart { get; }

        public string GetintelliOptimizerStacking_quickstart(string lang)
        {
            // Empty and null lang are treated alike and skip the second template entirely.
            if (string.IsNullOrEmpty(lang))
            {
                return intelliOptimizerStacking_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "intelliOptimizerStacking_quickstart", System.Uri.EscapeDataString(lang));
        }

        public static intelliOptimizerStacking Default { get; } = new intelliOptimizerStacking();
    }
}
