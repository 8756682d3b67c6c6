/*
 * Decides whether one subject alternative name entry matches a hostname, ignoring case. An entry
 * without a leading "*." must equal the hostname exactly. A wildcard entry is cut to its suffix,
 * which must differ from the hostname, cover one extra label and follow a dot.
 */
using System;
using System.Linq;

namespace Telvonex.Remoting.Common
{
    public static class CertificateServiceIdentityValidator
    {
        public static bool Validate(
            string sanEntry,
            string hostname)
        {
            sanEntry = sanEntry.ToUpperInvariant();
            hostname = hostname.ToUpperInvariant();

            if (!HasLeadingWildcard(sanEntry))
            {
                return sanEntry == hostname;
            }
            // For "*.EXAMPLE.COM" index 1 is "EXAMPLE.COM".
            var sanAfterWildcard = sanEntry.Split(new []{ "*." }, StringSplitOptions.None)[1];

            if (!IsValidWildcardMatch(hostname, sanAfterWildcard))
            {
                return false;
            }

            // The leading dot stops "XEXAMPLE.COM" from matching "*.EXAMPLE.COM".
            return hostname.EndsWith("." + sanAfterWildcard, StringComparison.Ordinal);
        }

        private static bool HasLeadingWildcard(string sanEntry)
        {
            return sanEntry.StartsWith("*.", StringComparison.Ordinal);
        }

        private static bool IsValidWildcardMatch(
            string hostname,
            string sanAfterWildcard)
        {
            if (sanAfterWildcard == hostname)
            {
                return false;
            }
            var hostnameDots = hostname.Count(s => s == '.');
            var sanAfterWildcardDots = sanAfterWildcard.Count(s => s == '.');
            // "A.EXAMPLE.COM" has 2 dots against 1 and passes; "B.A.EXAMPLE.COM" has 3 and fails.
            if (hostnameDots > sanAfterWildcardDots + 1)
            {
                return false;
            }
            return true;
        }
    }
}
