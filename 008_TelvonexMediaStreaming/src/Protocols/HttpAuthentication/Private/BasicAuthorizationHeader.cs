/*
 * Holds a credential string that is already Base64-encoded and renders it as a Basic authorization
 * value.
 */
using System;
using System.Globalization;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal class BasicAuthorizationHeader : IAuthorizationHeader
    {
        private readonly string encodedCredentials;

        public BasicAuthorizationHeader(string encodedCredentials)
        {
            this.encodedCredentials = encodedCredentials;
        }

        public string EncodedCredentials
        {
            get
            {
                return this.encodedCredentials;
            }
        }

        public string Realm
        {
            // Basic headers carry no realm, so this is always null.
            get { return null; }
        }

        public string ToText()
        {
            // Encoded credentials "YTpi" give "Basic YTpi". The value is never checked, so null
            // gives "Basic ".
            return String.Format(CultureInfo.InvariantCulture, "Basic {0}", EncodedCredentials);
        }
    }
}
