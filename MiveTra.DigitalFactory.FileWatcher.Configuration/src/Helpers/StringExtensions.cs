/*
 * Protects configuration secrets with Windows data protection for the current user and wraps the
 * result in Base64, so it can be stored as text; decoding undoes both steps.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace MiveTra.DigitalFactory.FileWatcher.Configuration.Helpers
{
    public static class StringExtensions
    {
        /// <summary>
        /// Encrypts the text for the current user (data protection) and gives it as Base64.
        /// </summary>
        public static string EncodeTo64(this string toEncode)
        {
            // ASCII encoding turns any non-ASCII character into '?' before protecting, and null is
            // treated as empty text.
            byte[] toEncodeAsBytes = ProtectedData.Protect(Encoding.ASCII.GetBytes(toEncode ?? string.Empty), null, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(toEncodeAsBytes);
        }

        /// <summary>
        /// Decrypts what EncodeTo64 gave; a value stored only as Base64, as older configurations
        /// hold it, is read as it is.
        /// </summary>
        public static string DecodeFrom64(this string encodedData)
        {
            // Text that is not valid Base64 throws FormatException here, before any decryption is
            // tried.
            byte[] encodedDataAsBytes = Convert.FromBase64String(encodedData ?? string.Empty);
            try
            {
                // Unprotect succeeds only for the Windows user who protected the data. On failure,
                // the raw decoded bytes are kept and returned as text.
                encodedDataAsBytes = ProtectedData.Unprotect(encodedDataAsBytes, null, DataProtectionScope.CurrentUser);
            }
            catch (CryptographicException)
            {
                // not encrypted: the Base64 of the text itself
            }
            return Encoding.ASCII.GetString(encodedDataAsBytes);
        }
    }
}
