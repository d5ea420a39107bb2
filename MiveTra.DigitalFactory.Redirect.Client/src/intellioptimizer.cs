/*
 * Provides the intellioptimizer_terms link, precomputed from the plain template at construction.
 * Getintellioptimizer_terms formats the language template on each call unless lang is null or
 * empty.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class intellioptimizer
    {
        protected string _urlFormatStringWithLang;

        public intellioptimizer() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        public intellioptimizer(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            intellioptimizer_terms = string.Format(urlFormatString, "intellioptimizer_terms");
        }

        public string intellioptimizer_terms { get; }

        public string Getintellioptimizer_terms(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellioptimizer_terms;
            }
            // Example: lang "en-GB" is kept as en-GB, since letters, digits and hyphens are left
            // unescaped.
            return string.Format(_urlFormatStringWithLang, "intellioptimizer_terms", System.Uri.EscapeDataString(lang));
        }

        public static intellioptimizer Default { get; } = new intellioptimizer();
    }
}
