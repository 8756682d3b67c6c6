/*
 * Builds a Basic authorization header. It joins the user name and password with a colon, encodes
 * that text as UTF-8 and then as Base64.
 */
using Telvonex.Core.Contracts;
using System;
using System.Globalization;
using System.Net;
using System.Text;

namespace Telvonex.MediaStreaming.Protocols.HttpAuthentication.Private
{
    internal class BasicAuthenticator : IAuthenticator
    {
        public BasicAuthenticator()
        {
        }

        public IAuthorizationHeader GenerateAuthorizationHeader(NetworkCredential credentials, string method, Uri uri)
        {
            Parameter.RequiresNotNull(credentials);
            Parameter.RequiresNotNull(method);
            Parameter.RequiresNotNull(uri);

            // For example, user "a" with password "b" gives "a:b", which encodes to "YTpi".
            string name = String.Format(CultureInfo.InvariantCulture, "{0}:{1}", credentials.UserName, credentials.Password);

            return new BasicAuthorizationHeader(Convert.ToBase64String(Encoding.UTF8.GetBytes(name)));
        }
    }
}
