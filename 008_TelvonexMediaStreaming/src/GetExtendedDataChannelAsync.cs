/*
 * A cancellable asynchronous factory that yields an extended data channel.
 */
using Telvonex.MediaStreaming.DataStreaming;

namespace Telvonex.MediaStreaming;

public delegate Task<IExtendedDataChannel> GetExtendedDataChannelAsync(CancellationToken ct);
