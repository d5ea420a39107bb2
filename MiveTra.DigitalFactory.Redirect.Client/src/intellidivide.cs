/*
 * Exposes fourteen links, each a property paired with a Get method: thirteen with keys beginning
 * intellidivide_ and one keyed intellioptimizer_stacking_prerequisites. The constructor fills {0}
 * of the plain template with every key once, so the properties are fixed strings. When a language
 * is given, the Get methods ignore those strings and instead format the stored second template
 * with the key and the URI-escaped language. Each key literal appears twice, in the constructor
 * and in its Get method, so renaming a key means changing both.
 */
namespace MiveTra.DigitalFactory.Redirect.Client
{
    public class intellidivide
    {
        /// <summary>
        /// Read only by the Get methods and never changed after construction, so one instance can
        /// serve many languages.
        /// </summary>
        protected string _urlFormatStringWithLang;

        public intellidivide() : this("https://my.docs-portal.example/{0}", "https://my.docs-portal.example/{0}?lang={1}")
        { }

        /// <summary>
        /// Formats fourteen strings in order. If the plain template had {1}, the first call here
        /// would throw FormatException and no instance would be created.
        /// </summary>
        public intellidivide(string urlFormatString, string urlFormatStringWithLang)
        {
            _urlFormatStringWithLang = urlFormatStringWithLang;

            intellidivide_api = string.Format(urlFormatString, "intellidivide_api");
            intellidivide_edit = string.Format(urlFormatString, "intellidivide_edit");
            intellidivide_faq = string.Format(urlFormatString, "intellidivide_faq");
            intellidivide_legal_info = string.Format(urlFormatString, "intellidivide_legal_info");
            intellidivide_machineparameter_cutting = string.Format(urlFormatString, "intellidivide_machineparameter_cutting");
            intellidivide_machineparameter_nesting = string.Format(urlFormatString, "intellidivide_machineparameter_nesting");
            intellidivide_machines = string.Format(urlFormatString, "intellidivide_machines");
            intellidivide_news = string.Format(urlFormatString, "intellidivide_news");
            intellidivide_parameter_cutting = string.Format(urlFormatString, "intellidivide_parameter_cutting");
            intellidivide_parameter_nesting = string.Format(urlFormatString, "intellidivide_parameter_nesting");
            intellidivide_quickstart = string.Format(urlFormatString, "intellidivide_quickstart");
            intellidivide_solutions = string.Format(urlFormatString, "intellidivide_solutions");
            intellidivide_terms = string.Format(urlFormatString, "intellidivide_terms");
            // This key starts with intellioptimizer rather than intellidivide but is formatted
            // with this class's templates like the rest.
            intellioptimizer_stacking_prerequisites = string.Format(urlFormatString, "intellioptimizer_stacking_prerequisites");
        }

        public string intellidivide_api { get; }

        /// <summary>
        /// Returns the cached link for a null or empty lang and otherwise builds a new string per
        /// call; for example, lang "it" puts intellidivide_api in {0} and it in {1}.
        /// </summary>
        public string Getintellidivide_api(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_api;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_api", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_edit { get; }

        public string Getintellidivide_edit(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_edit;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_edit", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_faq { get; }

        public string Getintellidivide_faq(string lang)
        {
            // The key intellidivide_faq contains only letters and underscores and goes in
            // unescaped, while only lang passes through EscapeDataString.
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_faq;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_faq", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_legal_info { get; }

        public string Getintellidivide_legal_info(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_legal_info;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_legal_info", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_machineparameter_cutting { get; }

        public string Getintellidivide_machineparameter_cutting(string lang)
        {
            // A whitespace-only lang is not empty, so " " is escaped to %20 and yields a language
            // link.
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_machineparameter_cutting;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_machineparameter_cutting", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_machineparameter_nesting { get; }

        public string Getintellidivide_machineparameter_nesting(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_machineparameter_nesting;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_machineparameter_nesting", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_machines { get; }

        public string Getintellidivide_machines(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_machines;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_machines", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_news { get; }

        /// <summary>
        /// Lang is checked only for null or empty and its value is not validated, so any string
        /// such as "xx" yields a link.
        /// </summary>
        public string Getintellidivide_news(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_news;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_news", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_parameter_cutting { get; }

        /// <summary>
        /// The literal here must match the one formatted in the constructor for the plain and
        /// language links to refer to the same key.
        /// </summary>
        public string Getintellidivide_parameter_cutting(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_parameter_cutting;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_parameter_cutting", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_parameter_nesting { get; }

        public string Getintellidivide_parameter_nesting(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_parameter_nesting;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_parameter_nesting", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_quickstart { get; }

        /// <summary>
        /// Passing an already escaped lang escapes it again, because % becomes %25, so "a%20b"
        /// turns into a%2520b.
        /// </summary>
        public string Getintellidivide_quickstart(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_quickstart;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_quickstart", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_solutions { get; }

        public string Getintellidivide_solutions(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_solutions;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_solutions", System.Uri.EscapeDataString(lang));
        }

        public string intellidivide_terms { get; }

        /// <summary>
        /// The second template is applied here on demand, so a null one throws
        /// ArgumentNullException only once a non-empty lang arrives.
        /// </summary>
        public string Getintellidivide_terms(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellidivide_terms;
            }
            return string.Format(_urlFormatStringWithLang, "intellidivide_terms", System.Uri.EscapeDataString(lang));
        }

        public string intellioptimizer_stacking_prerequisites { get; }

        /// <summary>
        /// Language links are not cached: two calls with "de" build two equal but separate strings.
        /// </summary>
        public string Getintellioptimizer_stacking_prerequisites(string lang)
        {
            if (string.IsNullOrEmpty(lang))
            {
                return intellioptimizer_stacking_prerequisites;
            }
            return string.Format(_urlFormatStringWithLang, "intellioptimizer_stacking_prerequisites", System.Uri.EscapeDataString(lang));
        }

        /// <summary>
        /// Shared instance built once from the parameterless constructor with the built-in
        /// templates; callers needing other templates construct their own.
        /// </summary>
        public static intellidivide Default { get; } = new intellidivide();
    }
}
