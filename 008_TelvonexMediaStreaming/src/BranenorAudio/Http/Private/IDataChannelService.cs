using System.Net.Security;
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private;

/// <summary>
/// The connection address decides between a plain and a TLS channel; the certificate callback is
/// used only for TLS.
/// </summary>
internal interface IDataChannelService
{
    /// <summary>
    /// Creates a data channel for the specified connection address type.
    /// </summary>
    Task<IExtendedDataChannel> GetDataChannelAsync(
        Uri connectionAddress,
        string interfaceId,
        RemoteCertificateValidationCallback certificateValidationCallback,
        TimeSpan keepConnectionTimeout,
        CancellationToken ct
    );
}
