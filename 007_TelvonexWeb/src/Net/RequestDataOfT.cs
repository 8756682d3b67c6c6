/*
 * Pairs a typed request body with its headers for the JSON clients. Both must be non-null, and
 * NotificationsService fills the headers from GetHeaders.
 */
using System.Collections.Generic;

using JetBrains.Annotations;

using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.Web.Net
{
    [UsedImplicitly]
    internal class RequestData<T> where T : class
    {
        public RequestData(ICollection<RequestHeader> requestHeaders, T content)
        {
            RequiresNotNull(requestHeaders);
            RequiresNotNull(content);

            RequestHeaders = requestHeaders;
            Content = content;
        }

        public ICollection<RequestHeader> RequestHeaders { get; private set; }

        public T Content { get; private set; }
    }
}
