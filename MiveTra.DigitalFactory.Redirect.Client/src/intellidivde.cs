/*
 * Holds the intellidivide_docs link for the class intellidivde. The plain URL is fixed at
 * construction, and Getintellidivide_docs derives a language URL from the stored template on
 * request, returning the cached one when lang is null or empty.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class intellidivde
    {
        protected string _urlFormatStringWithLang;

        public intellidivde() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        public intellidivde(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            intellidivide_docs = string.Format(urlFormatString, "intellidivide_docs");
        }

        public string intellidivide_docs { get; }

        public string Getintellidivide_docs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_docs;
            }
            // A lang like "fr" stays "fr", while reserved characters are percent-encoded, for
            // example & becomes %26.
            return string.Format(_urlFormatStringWithLang, "intellidivide_docs", System.Uri.EscapeDataString(lang));
        }

        public static intellidivde Default { get; } = new intellidivde();
    }
}
