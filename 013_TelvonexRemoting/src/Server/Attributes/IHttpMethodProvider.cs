/*
 * Lists the HTTP methods an implementer accepts, as HttpMethod values.
 */
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;

namespace Telvonex.Remoting.Server.Attributes
{
    internal interface IHttpMethodProvider
    {
        IEnumerable<HttpMethod> HttpMethods { get; }
    }
}
