/*
 * Sends the client's public endpoint to the peer over the relayed stream, then reads the peer's
 * reply from that same stream, giving the read its own timeout. ExchangePeerToPeerDataAsync checks
 * its argument, logs it and delegates to ExchangePeerToPeerInformationAsync. That method sends,
 * reads through RecievePeerToPeerDataAsync, and rejects a reply whose device address is
 * IPAddress.Any. Failures surface as RemoteAccessException, except cancellation.
 */
namespace Telvonex.RemoteAccess.PeerToPeer.Private
{
  using System.Net;
  using System.Threading;
  using System.Threading.Tasks;

  using Telvonex.Core.Contracts;
  using Telvonex.Core.Logging;
  using Telvonex.RemoteAccess.Net;

  /// <summary>
  /// Provides methods which can be used to start a pair-2-pair negotiation.
  /// </summary>
  internal class NegotiationService : INegotiationService
  {
    /// <summary>
    /// The only dependency; every send and read on the relayed stream goes through it.
    /// </summary>
    private readonly IRemoteAccessAcapProtocolService protocolService;

    /// <summary>
    /// Initializes a new instance of the <see cref="NegotiationService"/> class.
    /// </summary>
    /// <param name="protocolService">An <see cref="IRemoteAccessAcapProtocolService"/> service.</param>
    public NegotiationService(
      IRemoteAccessAcapProtocolService protocolService)
    {
      this.protocolService = protocolService;
    }

    /// <inheritdoc />
    public async Task<PeerToPeerResponse> ExchangePeerToPeerDataAsync(PeerToPeerClientData clientPeerToPeerData, System.TimeSpan timeout, CancellationToken ct)
    {
      Parameter.RequiresNotNull(clientPeerToPeerData, nameof(clientPeerToPeerData));

      Log.Info("Exchange Peer-To-Peer Data: " + clientPeerToPeerData?.ToString());

      return await this.ExchangePeerToPeerInformationAsync(clientPeerToPeerData, timeout, ct).ConfigureAwait(false);
    }

    private async Task<PeerToPeerResponse> ExchangePeerToPeerInformationAsync(
      PeerToPeerClientData peerToPeerData,
      System.TimeSpan timeout,
      CancellationToken ct)
    {
      // A false result means the send failed; the caller gets a RemoteAccessException with no
      // inner exception, and no read is attempted.
      if (!await this.protocolService.SendPeerToPeerMessageAsync(peerToPeerData.RelayedStream, peerToPeerData.ClientPublicEnpoint, timeout, ct).ConfigureAwait(false))
      {
        throw new RemoteAccessException("Could not send P2P initialization data.", null);
      }

      // The read uses the token and is also bounded by the timeout.
      PeerToPeerResponse recievedP2PData;
      // The linked source is cancelled by the caller's token or after the timeout, whichever comes
      // first. With a 10 s timeout and no reply by then, the read is cancelled and the
      // OperationCanceledException propagates unwrapped, because only RemoteAccessException is
      // caught below.
      using (var readCts = CancellationTokenSource.CreateLinkedTokenSource(ct))
      {
        readCts.CancelAfter(timeout);
        recievedP2PData = await this.RecievePeerToPeerDataAsync(peerToPeerData, readCts.Token).ConfigureAwait(false);
      }

      if (recievedP2PData.DeviceEndPoint.Address.Equals(IPAddress.Any))
      {
        throw new RemoteAccessException("Server does not support peer-to-peer, remote: " + recievedP2PData.DeviceEndPoint?.ToString(), null);
      }

      return recievedP2PData;
    }

    private async Task<PeerToPeerResponse> RecievePeerToPeerDataAsync(
      PeerToPeerClientData peerToPeerData,
      CancellationToken ct)
    {
      try
      {
        return await this.protocolService.ReadPeerToPeerMessageAsync(peerToPeerData.RelayedStream, ct).ConfigureAwait(false);
      }
      catch (RemoteAccessException e)
      {
        Log.Info("Could not read P2P initialization data. {0}", e);
        throw new RemoteAccessException("Could not receive P2P initialization data.", e);
      }
    }
  }
}
