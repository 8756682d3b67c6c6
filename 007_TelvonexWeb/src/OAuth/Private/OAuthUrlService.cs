/*
 * Percent-encodes a string byte by byte over its UTF-8 form, keeping unreserved ASCII characters
 * and writing every other byte as '%' plus two uppercase hex digits; null or empty input gives an
 * empty string.
 */
using System.Globalization;
using System.Text;

namespace Telvonex.Web.OAuth.Private
{
    // See https://oauth.net/core/1.0a/#encoding_parameters
    internal class OAuthUrlService : IOAuthUrlService
    {
        private const string UnreservedCharacters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-_.~";

        public string UrlEncode(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var result = new StringBuilder();
            foreach (var b in Encoding.UTF8.GetBytes(value))
            {
                // Non-ASCII bytes are always escaped, so a space gives %20 and 'é' gives %C3%A9.
                if (b < 0x80 && UnreservedCharacters.IndexOf((char)b) >= 0)
                {
                    result.Append((char)b);
                }
                else
                {
                    result.Append('%').Append(b.ToString("X2", CultureInfo.InvariantCulture));
                }
            }

            return result.ToString();
        }
    }
}
