/*
 * Turns an HttpListenerRequest into an IBodyWornRequestDto. It also splits a request URL into
 * object path parts, optionally keeping the container part, and reads the request headers as text.
 */
using System.Collections.Generic;
using System.Net;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    public interface ISwiftContextParser
    {
        IBodyWornRequestDto GetSwiftMetadataDtoFromContextRequest(HttpListenerRequest request);
        IEnumerable<string> GetObjectPartsFromUrl(string rawRequest, bool keepContainer = false);
        string ReadRequestHeaders(HttpListenerRequest request);
    }
}
