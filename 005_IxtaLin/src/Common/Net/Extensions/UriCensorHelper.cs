namespace IxtaLin.Common.Net.Extensions
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Uri helpers for logging (called as a helper and as an extension).
    /// </summary>
    internal static class UriCensorHelper
    {
        private static readonly Regex SensitiveParameter = new Regex("(?<=[?&](pwd|pass|password|passphrase|psk|secret|token)=)[^&#]*", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// The URI as text with the values of password-like query parameters replaced by "***".
        /// </summary>
        public static string RemoveSensitiveInfoFromQuery(this Uri uri)
        {
            if (uri == null)
            {
                return string.Empty;
            }

            string text = uri.IsAbsoluteUri ? uri.AbsoluteUri : uri.OriginalString;
            return SensitiveParameter.Replace(text, "***");
        }
    }
}
