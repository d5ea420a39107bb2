/*
 * Supplies one page key as a redirect URL. The plain form is built once in the constructor.
 * Gettecconfig_docs builds the language form on each call when the language is non-empty, escaping
 * the language before placing it in the query.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class tecconfig {
        protected string _urlFormatStringWithLang;
        public tecconfig() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        public tecconfig(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            tecconfig_docs = String.Format(urlFormatString, "tecconfig_docs");
        }

		public static tecconfig Default { get; } = new tecconfig();
        public string tecconfig_docs {get;}
        public string Gettecconfig_docs(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return tecconfig_docs;
            }
            return String.Format(_urlFormatStringWithLang, "tecconfig_docs", Uri.EscapeDataString(lang));            
        }
    }
}
