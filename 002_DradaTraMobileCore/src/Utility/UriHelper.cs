using System;

namespace DradaTra.Mobile.Core.Utility
{
    /// <summary>
    /// Absolute URIs from text, without exceptions for malformed input.
    /// </summary>
    public static class UriHelper
    {
        /// <summary>
        /// Null when the text is not an absolute URI.
        /// </summary>
        public static Uri Uri(string url)
        {
            Uri uri;
            return TryParse(url, out uri) ? uri : null;
        }

        public static bool TryParse(string url, out Uri uri)
        {
            return System.Uri.TryCreate(url, UriKind.Absolute, out uri);
        }
    }
}
