/*
 * Maps DigestAuthenticationQop values to and from the qop tokens used in digest headers.
 * Formatting throws for values without a token, such as None and Unknown. Parsing returns Unknown
 * for any text other than the two known tokens.
 */
using System;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal static class DigestAuthenticationQopConverter
    {
        private const string AuthQopValueText = "auth";
        private const string AuthIntQopValueText = "auth-int";

        static public string ToText(this DigestAuthenticationQop qopValue)
        {
            switch (qopValue)
            {
                case DigestAuthenticationQop.Auth:
                    return DigestAuthenticationQopConverter.AuthQopValueText;

                case DigestAuthenticationQop.AuthInt:
                    return DigestAuthenticationQopConverter.AuthIntQopValueText;

                default:
                    throw new ArgumentException("Unknown qop value: " + qopValue.ToString(), nameof(qopValue));
            }
        }

        static public DigestAuthenticationQop ToDigestAuthenticationQop(string qopText)
        {
            // This matches a single token exactly and case-sensitively. A list such as
            // "auth,auth-int", a differently cased token or null gives Unknown.
            switch (qopText)
            {
                case AuthQopValueText:
                    return DigestAuthenticationQop.Auth;

                case AuthIntQopValueText:
                    return DigestAuthenticationQop.AuthInt;

                default:
                    return DigestAuthenticationQop.Unknown;
            }
        }
    }
}
