/*
 * Turns a fixed set of page keys into redirect URLs, each offered as a plain address and as a
 * language-specific address. The constructor stores the language format string, then formats the
 * plain format string once per key into a get-only property, so those values never change after
 * construction. Each Get method returns that precomputed property when the language is null or
 * empty. Otherwise it builds a new string from the stored language format, the same key literal
 * and the escaped language. The shared Default instance uses the built-in formats.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class productionassist {
        /// <summary>
        /// Only the per-call language path uses this field; the plain format is not stored, because
        /// every plain URL is already built in the constructor. The field is protected and not
        /// readonly, so a derived class can reassign it. That changes every later language URL but
        /// none of the plain ones.
        /// </summary>
        protected string _urlFormatStringWithLang;
        /// <summary>
        /// Chains to the two-argument constructor with the built-in formats, where {0} receives the
        /// page key and {1} the escaped language code.
        /// </summary>
        public productionassist() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        /// <summary>
        /// The plain format may use only {0}, because only the key is passed; a {1} or higher makes
        /// String.Format throw FormatException, and a null format throws ArgumentNullException.
        /// Each key literal here must match the literal in its Get method, or the plain and
        /// language URLs for one page would point to different paths.
        /// </summary>
        public productionassist(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            productionassist_configure_filter = String.Format(urlFormatString, "productionassist_configure_filter");
            productionassist_configure_scanner = String.Format(urlFormatString, "productionassist_configure_scanner");
            productionassist_cube_diagnose = String.Format(urlFormatString, "productionassist_cube_diagnose");
            productionassist_cube_documentation = String.Format(urlFormatString, "productionassist_cube_documentation");
            productionassist_customize_language = String.Format(urlFormatString, "productionassist_customize_language");
            productionassist_docs = String.Format(urlFormatString, "productionassist_docs");
            productionassist_general = String.Format(urlFormatString, "productionassist_general");
            productionassist_legal_info = String.Format(urlFormatString, "productionassist_legal_info");
            productionassist_missing_led_box = String.Format(urlFormatString, "productionassist_missing_led_box");
            productionassist_missing_printer = String.Format(urlFormatString, "productionassist_missing_printer");
            productionassist_not_working = String.Format(urlFormatString, "productionassist_not_working");
            productionassist_printer_troubleshooting = String.Format(urlFormatString, "productionassist_printer_troubleshooting");
            productionassist_quickstart = String.Format(urlFormatString, "productionassist_quickstart");
            productionassist_terms = String.Format(urlFormatString, "productionassist_terms");
            productionassistCutting_quickstart = String.Format(urlFormatString, "productionassistCutting_quickstart");
            productionassistFeedback_quickstart = String.Format(urlFormatString, "productionassistFeedback_quickstart");
            productionassistSorting_quickstart = String.Format(urlFormatString, "productionassistSorting_quickstart");
        }

		/// <summary>
		/// Built once when the type is initialised and shared by every caller; it always uses the
		/// built-in formats, so custom formats need their own instance.
		/// </summary>
		public static productionassist Default { get; } = new productionassist();
        public string productionassist_configure_filter {get;}
        /// <summary>
        /// Example with the built-in formats: a null or empty lang returns the stored property
        /// unchanged. Lang "de" yields the key path with ?lang=de appended. Lang "pt BR" is first
        /// escaped to pt%20BR, so a raw space never reaches the query.
        /// </summary>
        public string Getproductionassist_configure_filter(string lang) {            
            // IsNullOrEmpty treats only null and "" as missing; a whitespace-only lang such as " "
            // takes the formatted branch and becomes %20.
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_configure_filter;
            }
            // A new string is formatted on every call; nothing caches the language URLs.
            return String.Format(_urlFormatStringWithLang, "productionassist_configure_filter", Uri.EscapeDataString(lang));            
        }
        public string productionassist_configure_scanner {get;}
        public string Getproductionassist_configure_scanner(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_configure_scanner;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_configure_scanner", Uri.EscapeDataString(lang));            
        }
        public string productionassist_cube_diagnose {get;}
        public string Getproductionassist_cube_diagnose(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_cube_diagnose;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_cube_diagnose", Uri.EscapeDataString(lang));            
        }
        public string productionassist_cube_documentation {get;}
        public string Getproductionassist_cube_documentation(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_cube_documentation;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_cube_documentation", Uri.EscapeDataString(lang));            
        }
        public string productionassist_customize_language {get;}
        public string Getproductionassist_customize_language(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_customize_language;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_customize_language", Uri.EscapeDataString(lang));            
        }
        public string productionassist_docs {get;}
        public string Getproductionassist_docs(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_docs;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_docs", Uri.EscapeDataString(lang));            
        }
        public string productionassist_general {get;}
        public string Getproductionassist_general(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_general;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_general", Uri.EscapeDataString(lang));            
        }
        public string productionassist_legal_info {get;}
        public string Getproductionassist_legal_info(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_legal_info;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_legal_info", Uri.EscapeDataString(lang));            
        }
        public string productionassist_missing_led_box {get;}
        public string Getproductionassist_missing_led_box(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_missing_led_box;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_missing_led_box", Uri.EscapeDataString(lang));            
        }
        public string productionassist_missing_printer {get;}
        public string Getproductionassist_missing_printer(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_missing_printer;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_missing_printer", Uri.EscapeDataString(lang));            
        }
        public string productionassist_not_working {get;}
        public string Getproductionassist_not_working(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_not_working;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_not_working", Uri.EscapeDataString(lang));            
        }
        public string productionassist_printer_troubleshooting {get;}
        public string Getproductionassist_printer_troubleshooting(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_printer_troubleshooting;
            }
            // The language URL is rebuilt from the key literal, not from the stored property, so a
            // derived class that reassigns the language format changes this result but not
            // productionassist_printer_troubleshooting.
            return String.Format(_urlFormatStringWithLang, "productionassist_printer_troubleshooting", Uri.EscapeDataString(lang));            
        }
        public string productionassist_quickstart {get;}
        public string Getproductionassist_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_quickstart;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_quickstart", Uri.EscapeDataString(lang));            
        }
        public string productionassist_terms {get;}
        public string Getproductionassist_terms(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassist_terms;
            }
            return String.Format(_urlFormatStringWithLang, "productionassist_terms", Uri.EscapeDataString(lang));            
        }
        public string productionassistCutting_quickstart {get;}
        public string GetproductionassistCutting_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassistCutting_quickstart;
            }
            // Key casing is kept as written: the capital C goes into the path unchanged, and
            // escaping applies only to lang, never to the key.
            return String.Format(_urlFormatStringWithLang, "productionassistCutting_quickstart", Uri.EscapeDataString(lang));            
        }
        public string productionassistFeedback_quickstart {get;}
        public string GetproductionassistFeedback_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassistFeedback_quickstart;
            }
            return String.Format(_urlFormatStringWithLang, "productionassistFeedback_quickstart", Uri.EscapeDataString(lang));            
        }
        public string productionassistSorting_quickstart {get;}
        public string GetproductionassistSorting_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionassistSorting_quickstart;
            }
            // The key is passed as {0} without escaping; every key in this class holds only
            // letters and underscores, so none needs it.
            return String.Format(_urlFormatStringWithLang, "productionassistSorting_quickstart", Uri.EscapeDataString(lang));            
        }
    }
}
