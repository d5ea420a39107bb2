/*
 * Holds seventeen links, each a property with a matching Get method: sixteen keyed
 * productionanalyzer_ and one keyed mmrmobile_quickstart. The constructor formats the plain
 * template with every key once, so the properties never change. The Get methods read the language
 * template stored in _urlFormatStringWithLang and fill it with their own key and the URI-escaped
 * language, unless lang is null or empty, in which case the cached property is returned. Default
 * is one shared instance made from the built-in templates, so code that wants other templates
 * builds its own instance.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class productionanalyzer
    {
        /// <summary>
        /// Set once in the constructor and read only by the Get methods; being protected, it is
        /// visible to a subclass.
        /// </summary>
        protected string _urlFormatStringWithLang;

        public productionanalyzer() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        /// <summary>
        /// Seventeen string.Format calls run here. A null plain template throws
        /// ArgumentNullException on the first, and a {1} in it throws FormatException, so
        /// construction either fills every property or fails.
        /// </summary>
        public productionanalyzer(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            // This key begins with mmrmobile, not productionanalyzer, yet uses this class's
            // templates.
            mmrmobile_quickstart = string.Format(urlFormatString, "mmrmobile_quickstart");
            productionanalyzer_appstore = string.Format(urlFormatString, "productionanalyzer_appstore");
            productionanalyzer_demo = string.Format(urlFormatString, "productionanalyzer_demo");
            productionanalyzer_docs = string.Format(urlFormatString, "productionanalyzer_docs");
            productionanalyzer_faq = string.Format(urlFormatString, "productionanalyzer_faq");
            productionanalyzer_google = string.Format(urlFormatString, "productionanalyzer_google");
            productionanalyzer_homepage = string.Format(urlFormatString, "productionanalyzer_homepage");
            productionanalyzer_legal_info = string.Format(urlFormatString, "productionanalyzer_legal_info");
            productionanalyzer_news = string.Format(urlFormatString, "productionanalyzer_news");
            productionanalyzer_nodata = string.Format(urlFormatString, "productionanalyzer_nodata");
            productionanalyzer_prerequisites = string.Format(urlFormatString, "productionanalyzer_prerequisites");
            productionanalyzer_quickstart = string.Format(urlFormatString, "productionanalyzer_quickstart");
            productionanalyzer_support = string.Format(urlFormatString, "productionanalyzer_support");
            productionanalyzer_view_keyfigures = string.Format(urlFormatString, "productionanalyzer_view_keyfigures");
            productionanalyzer_view_overview = string.Format(urlFormatString, "productionanalyzer_view_overview");
            productionanalyzer_view_usage = string.Format(urlFormatString, "productionanalyzer_view_usage");
            productionanalyzer_view_yield = string.Format(urlFormatString, "productionanalyzer_view_yield");
        }

        public string mmrmobile_quickstart { get; }

        /// <summary>
        /// Example: lang "de" fills {0} with mmrmobile_quickstart and {1} with de, while null or ""
        /// returns the precomputed plain link instead.
        /// </summary>
        public string Getmmrmobile_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return mmrmobile_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "mmrmobile_quickstart", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_appstore { get; }

        public string Getproductionanalyzer_appstore(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_appstore;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_appstore", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_demo { get; }

        /// <summary>
        /// The language check is IsNullOrEmpty, so "  " counts as a language and turns into %20%20.
        /// </summary>
        public string Getproductionanalyzer_demo(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_demo;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_demo", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_docs { get; }

        /// <summary>
        /// productionanalyzer_docs is formatted here exactly as in the constructor, so changing the
        /// key means editing both lines.
        /// </summary>
        public string Getproductionanalyzer_docs(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_docs;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_docs", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_faq { get; }

        /// <summary>
        /// A language link is a fresh string on every call; only the plain link is cached.
        /// </summary>
        public string Getproductionanalyzer_faq(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_faq;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_faq", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_google { get; }

        public string Getproductionanalyzer_google(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_google;
            }
            // An ampersand or equals sign in lang is escaped as %26 or %3D, which keeps it inside
            // the {1} slot.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_google", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_homepage { get; }

        /// <summary>
        /// Nothing checks lang against a list of languages, so "xx" still yields a link.
        /// </summary>
        public string Getproductionanalyzer_homepage(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_homepage;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_homepage", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_legal_info { get; }

        public string Getproductionanalyzer_legal_info(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_legal_info;
            }
            // This key literal must match the constructor's for the plain and language links to
            // name the same key.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_legal_info", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_news { get; }

        public string Getproductionanalyzer_news(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_news;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_news", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_nodata { get; }

        public string Getproductionanalyzer_nodata(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_nodata;
            }
            // Already escaped input is escaped again: "a%20b" becomes a%2520b.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_nodata", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_prerequisites { get; }

        public string Getproductionanalyzer_prerequisites(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_prerequisites;
            }
            // A non-ASCII lang is encoded as UTF-8 bytes, for example "é" becomes %C3%A9.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_prerequisites", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_quickstart { get; }

        public string Getproductionanalyzer_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_quickstart;
            }
            // Lang is not trimmed, so " de" becomes %20de.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_quickstart", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_support { get; }

        public string Getproductionanalyzer_support(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_support;
            }
            // The second template is first used here, so a null one passed to the constructor
            // throws ArgumentNullException only when a non-empty lang arrives.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_support", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_view_keyfigures { get; }

        public string Getproductionanalyzer_view_keyfigures(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_view_keyfigures;
            }
            // The four view keys share the prefix productionanalyzer_view_ and differ only in the
            // last word, so copying a getter means changing that word in both the constructor and
            // the getter.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_view_keyfigures", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_view_overview { get; }

        public string Getproductionanalyzer_view_overview(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_view_overview;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_view_overview", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_view_usage { get; }

        public string Getproductionanalyzer_view_usage(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_view_usage;
            }
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_view_usage", System.Uri.EscapeDataString(lang));
        }

        public string productionanalyzer_view_yield { get; }

        public string Getproductionanalyzer_view_yield(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return productionanalyzer_view_yield;
            }
            // If the language template lacks {1}, the escaped lang is dropped without error, since
            // string.Format ignores unused arguments.
            return string.Format(_urlFormatStringWithLang, "productionanalyzer_view_yield", System.Uri.EscapeDataString(lang));
        }

        /// <summary>
        /// Built once during type initialization, so every caller reading Default gets this same
        /// object and its fixed strings.
        /// </summary>
        public static productionanalyzer Default { get; } = new productionanalyzer();
    }
}
