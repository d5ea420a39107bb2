/*
 * Capitalizes a string's first character using the current UI culture's casing rules, and returns
 * null or empty input unchanged.
 */
using System.Globalization;

namespace MiveTra.DigitalFactory.FileWatcher.UI.Helpers
{
    public static class StringExtension
    {
        public static string FirstCharToUpper(this string str)
        {
            if (string.IsNullOrEmpty(str))
                return str;
            return CultureInfo.CurrentUICulture.TextInfo.ToUpper(str[0]) + str.Substring(1);
        }
    }
}
