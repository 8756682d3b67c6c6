/*
 * Converts between DigestAlgorithm values and their header tokens in both directions. ToText is an
 * extension method that throws for any value other than MD5 and MD5Session. ToDigestAlgorithm
 * never throws and maps any unmatched text to Unknown.
 */
using System;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal static class DigestAlgorithmConverter
    {
        private const string MD5AlgorithmText = "MD5";
        private const string MD5SessionAlgorithmText = "MD5-sess";

        static public string ToText(this DigestAlgorithm digestAlgorithm)
        {
            switch (digestAlgorithm)
            {
                case DigestAlgorithm.MD5:
                    return DigestAlgorithmConverter.MD5AlgorithmText;

                case DigestAlgorithm.MD5Session:
                    return DigestAlgorithmConverter.MD5SessionAlgorithmText;

                // This case also covers None and Unknown, so callers must exclude those before
                // converting.
                default:
                    throw new ArgumentException("Unknown digest algorithm value: " + digestAlgorithm.ToString(), nameof(digestAlgorithm));
            }
        }

        static public DigestAlgorithm ToDigestAlgorithm(string algorithmName)
        {
            // Matching is exact and case-sensitive, so "md5" or a null name both give Unknown.
            switch (algorithmName)
            {
                case MD5AlgorithmText:
                    return DigestAlgorithm.MD5;

                case MD5SessionAlgorithmText:
                    return DigestAlgorithm.MD5Session;

                default:
                    return DigestAlgorithm.Unknown;
            }
        }
    }
}
