/*
 * Pulls the value out of a subject alternative name text entry shaped as key=value or key:value.
 * An IP address value wins over a DNS name value, and null means neither key matched or the entry
 * could not be split.
 */
using System.Security.Cryptography.X509Certificates;
using JetBrains.Annotations;

namespace Telvonex.Remoting.Common
{
    public static class CertificateSubjectAlternativeNameParser
    {
        [CanBeNull]
        public static string ParseSanEntryOrDefault(
            string sanEntry)
        {
            var ipOrDefault = ParseIpOrDefault(sanEntry);
            return ipOrDefault ?? ParseDnsOrDefault(sanEntry);
        }

        [CanBeNull]
        public static string ParseIpOrDefault(
            string sanText)
        {
            string key;
            string value;
            if (!TrySplitSanEntry(sanText, out key, out value))
            {
                return null;
            }
            // The key must match "IP Address" exactly, case and spacing included, since nothing is
            // trimmed.
            return key != "IP Address" ? null : value;
        }

        [CanBeNull]
        public static string ParseDnsOrDefault(
            string sanText)
        {
            string key;
            string value;
            if (!TrySplitSanEntry(sanText, out key, out value))
            {
                return null;
            }
            // Either "DNS Name" or "DNS" is accepted as the key.
            return key != "DNS Name" && key != "DNS" ? null : value;
        }

        private static bool TrySplitSanEntry(string sanText, out string key, out string value)
        {
            // Splitting on both '=' and ':' means an entry with no separator, or with more than
            // one in any mix, yields a part count other than two and is rejected.
            var split = sanText.Split(new char[] { '=', ':' });
            if (split.Length != 2)
            {
                key = null;
                value = null;
                return false;
            }
            key = split[0];
            value = split[1];
            return true;
        }
    }
}
