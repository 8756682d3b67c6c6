/*
 * Holds a request's target URI, which must not be null, and an optional payload that becomes an
 * empty string when null.
 */
using System;

namespace Telvonex.Web.Sites.Rest
{
    internal class Request
    {
        public Request(Uri uri, string payload = null)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(uri);
            Uri = uri;
            Payload = payload ?? string.Empty;
        }

        public Uri Uri { get; }
        public string Payload { get; }
    }
}
