/*
 * Maps eight page keys to redirect URLs. Plain URLs are formatted once in the constructor into
 * get-only properties. Each Get method returns the stored value when the language is null or
 * empty; otherwise it formats the stored language pattern with the same key literal and the
 * escaped language.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class productionmanager {
        /// <summary>
        /// Read on every language lookup; the plain format passed to the constructor is used only
        /// during construction and then dropped.
        /// </summary>
        protected string _urlFormatStringWithLang;
        public productionmanager() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        /// <summary>
        /// Both format strings come from the caller. A plain format containing {1} or above throws
        /// FormatException at the first property assignment below, because only the key is
        /// supplied.
        /// </summary>
        public productionmanager(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            // This key differs from productionmanager_legal_info only by "app_" and a capital "I".
            // Both are kept as separate pages.
            productionmanager_app_legal_Info = String.Format(urlFormatString, "productionmanager_app_legal_Info");
            productionmanager_docs = String.Format(urlFormatString, "productionmanager_docs");
            productionmanager_edit = String.Format(urlFormatString, "productionmanager_edit");
            productionmanager_faq = String.Format(urlFormatString, "productionmanager_faq");
            productionmanager_legal_info = String.Format(urlFormatString, "productionmanager_legal_info");
            productionmanager_quickstart = String.Format(urlFormatString, "productionmanager_quickstart");
            productionmanager_sendto_id_fail = String.Format(urlFormatString, "productionmanager_sendto_id_fail");
            productionmanager_terms = String.Format(urlFormatString, "productionmanager_terms");
        }

		/// <summary>
		/// Static and created once with the built-in formats; every access returns the same
		/// instance.
		/// </summary>
		public static productionmanager Default { get; } = new productionmanager();
        public string productionmanager_app_legal_Info {get;}
        public string Getproductionmanager_app_legal_Info(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_app_legal_Info;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_app_legal_Info", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_docs {get;}
        public string Getproductionmanager_docs(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_docs;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_docs", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_edit {get;}
        public string Getproductionmanager_edit(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_edit;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_edit", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_faq {get;}
        public string Getproductionmanager_faq(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_faq;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_faq", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_legal_info {get;}
        public string Getproductionmanager_legal_info(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_legal_info;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_legal_info", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_quickstart {get;}
        public string Getproductionmanager_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_quickstart;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_quickstart", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_sendto_id_fail {get;}
        /// <summary>
        /// Underscores in the key pass into the path unchanged, since only lang goes through
        /// Uri.EscapeDataString.
        /// </summary>
        public string Getproductionmanager_sendto_id_fail(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_sendto_id_fail;
            }
            return String.Format(_urlFormatStringWithLang, "productionmanager_sendto_id_fail", Uri.EscapeDataString(lang));            
        }
        public string productionmanager_terms {get;}
        public string Getproductionmanager_terms(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return productionmanager_terms;
            }
            // A language such as "en-US" stays en-US after escaping, because letters, digits and
            // hyphens are unreserved characters.
            return String.Format(_urlFormatStringWithLang, "productionmanager_terms", Uri.EscapeDataString(lang));            
        }
    }
}
