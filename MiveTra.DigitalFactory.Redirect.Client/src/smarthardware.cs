/*
 * Builds redirect URLs for three page keys that, unlike those of the other link classes, do not
 * begin with the class name. Plain URLs are formatted once at construction. Each Get method
 * returns that value for a null or empty language; otherwise it formats the stored language
 * pattern with the key and the escaped language.
 */
using System;

namespace MiveTra.DigitalFactory.Redirect.Client {
    public class smarthardware {
        protected string _urlFormatStringWithLang;
        public smarthardware() : this("https://links.example/{0}", "https://links.example/{0}?lang={1}") {

        }

        public smarthardware(string urlFormatString, string urlFormatStringWithLang) {
            _urlFormatStringWithLang = urlFormatStringWithLang;
            configure_scanner = String.Format(urlFormatString, "configure_scanner");
            cube = String.Format(urlFormatString, "cube");
            cubeNotFound = String.Format(urlFormatString, "cubeNotFound");
        }

		public static smarthardware Default { get; } = new smarthardware();
        public string configure_scanner {get;}
        public string Getconfigure_scanner(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return configure_scanner;
            }
            return String.Format(_urlFormatStringWithLang, "configure_scanner", Uri.EscapeDataString(lang));            
        }
        public string cube {get;}
        public string Getcube(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return cube;
            }
            return String.Format(_urlFormatStringWithLang, "cube", Uri.EscapeDataString(lang));            
        }
        public string cubeNotFound {get;}
        /// <summary>
        /// Example: GetcubeNotFound("es") fills {0} with cubeNotFound and {1} with es. A lang
        /// containing "/" is escaped to %2F, so it cannot add path segments.
        /// </summary>
        public string GetcubeNotFound(string lang) {            
            if(String.IsNullOrEmpty(lang)) {
                return cubeNotFound;
            }
            return String.Format(_urlFormatStringWithLang, "cubeNotFound", Uri.EscapeDataString(lang));            
        }
    }
}
