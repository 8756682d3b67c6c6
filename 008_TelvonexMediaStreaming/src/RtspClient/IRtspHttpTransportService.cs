/*
 * Declares an asynchronous service that builds a data-channel provider for RTSP sessions tunnelled
 * over HTTP.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal interface IRtspHttpTransportService
    {
        Task<GetExtendedDataChannelAsync> GetHttpDataChannelProviderAsync(RtspSessionConfiguration sessionConfiguration, RtspTransportConfiguration transportConfiguration, CancellationToken ct);
    }
}
