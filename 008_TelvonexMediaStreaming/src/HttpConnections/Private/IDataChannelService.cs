/*
 * Asynchronously opens a data channel to an address on a given interface, with a TLS certificate
 * validation callback and a keep-connection timeout.
 */
using System;
using System.Net.Security;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.HttpConnections.Private
{
    internal interface IDataChannelService
    {
        Task<IExtendedDataChannel> GetDataChannelAsync(Uri connectionAddress, string interfaceId, RemoteCertificateValidationCallback certificateValidationCallback, TimeSpan keepConnectionTimeout, CancellationToken ct);
    }
}
