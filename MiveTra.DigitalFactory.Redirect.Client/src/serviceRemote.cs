/*
 * Provides one page key as a redirect URL. The plain form is built once in the constructor.
 * GetserviceRemote_quickstart formats the language form on each call and falls back to the plain
 * form for a null or empty language.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class serviceRemote {
        protected string _urlFormatStringWithLang;
        public serviceRemote() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        public serviceRemote(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            serviceRemote_quickstart = String.Format(urlFormatString, "serviceRemote_quickstart");
        }

		public static serviceRemote Default { get; } = new serviceRemote();
        public string serviceRemote_quickstart {get;}
        public string GetserviceRemote_quickstart(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return serviceRemote_quickstart;
            }
            return String.Format(_urlFormatStringWithLang, "serviceRemote_quickstart", Uri.EscapeDataString(lang));            
        }
    }
}
