/*
 * Builds plain and language-specific redirect URLs for two page keys. The plain ones are formatted
 * once in the constructor; the language ones are formatted on each Get call from the stored
 * language format, with the language escaped before it enters the query.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class serviceassist {
        protected string _urlFormatStringWithLang;
        public serviceassist() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        public serviceassist(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            serviceassist_legal_info = String.Format(urlFormatString, "serviceassist_legal_info");
            // This key has a capital A and goes into the URL exactly as written, while the other
            // key in this class is all lower case. Renaming either one changes the path it points
            // to.
            serviceAssist_quickstart = String.Format(urlFormatString, "serviceAssist_quickstart");
        }

		public static serviceassist Default { get; } = new serviceassist();
        public string serviceassist_legal_info {get;}
        public string Getserviceassist_legal_info(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return serviceassist_legal_info;
            }
            return String.Format(_urlFormatStringWithLang, "serviceassist_legal_info", Uri.EscapeDataString(lang));            
        }
        public string serviceAssist_quickstart {get;}
        public string GetserviceAssist_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return serviceAssist_quickstart;
            }
            return String.Format(_urlFormatStringWithLang, "serviceAssist_quickstart", Uri.EscapeDataString(lang));            
        }
    }
}
