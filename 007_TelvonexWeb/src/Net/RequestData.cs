/*
 * Holds a request target, its headers and a string body. The URL and body must be non-null, but
 * the headers may be null.
 */
using System;
using System.Collections.Generic;

using JetBrains.Annotations;

using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.Web.Net
{
    [UsedImplicitly]
    internal class RequestData
    {
        public RequestData(Uri requestUrl, ICollection<RequestHeader> requestHeaders, string content)
        {
            RequiresNotNull(requestUrl);
            RequiresNotNull(content);

            RequestUrl = requestUrl;
            // Not checked for null, unlike in the generic RequestData.
            RequestHeaders = requestHeaders;
            Content = content;
        }

        public Uri RequestUrl { get; private set; }

        public ICollection<RequestHeader> RequestHeaders { get; private set; }

        public string Content { get; private set; }
    }
}
