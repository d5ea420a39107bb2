/*
 * Builds redirect URLs for one page key. The plain URL is formatted once in the constructor. The
 * language variant is formatted on each call from the stored second format string, with the key
 * and the escaped language code.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class drabero {
        protected string _urlFormatStringWithLang;
        public drabero() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        public drabero(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            drabero_terms = String.Format(urlFormatString, "drabero_terms");
        }

		public static drabero Default { get; } = new drabero();
        public string drabero_terms {get;}
        public string Gettapio_terms(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return drabero_terms;
            }
            return String.Format(_urlFormatStringWithLang, "drabero_terms", Uri.EscapeDataString(lang));            
        }
    }
}
