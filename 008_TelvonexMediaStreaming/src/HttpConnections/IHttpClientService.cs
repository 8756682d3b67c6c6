/*
 * Declares three ways to run an HTTP exchange from one set of connection parameters: get one whole
 * response, read a response body continuously, or open a write channel that also takes a response
 * timeout.
 */
using System;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.HttpConnections.Private;
using Telvonex.MediaStreaming.Protocols.Http;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;

namespace Telvonex.MediaStreaming.HttpConnections
{
    public interface IHttpClientService
    {
        Task<HttpResponse> GetResponseAsync(HttpConnectionParameters httpConnectionParameters, CancellationToken ct);
        Task<ContinuousReadResponse> ContinuousReadAsync(HttpConnectionParameters httpConnectionParameters, CancellationToken ct);
        Task<IWriteChannel> ContinuousWriteAsync(HttpConnectionParameters httpConnectionParameters, TimeSpan responseTimeout, CancellationToken ct);
    }
}
