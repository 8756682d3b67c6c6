namespace Telvonex.RemoteAccess.PeerToPeer
{
  using System.Globalization;
  using System.Net;

  using Telvonex.Core.Contracts;
  using Telvonex.RemoteAccess.Device;
  using Telvonex.RemoteAccess.Net;

  /// <summary>
  /// Contains information about the peer to peer client
  /// </summary>
  internal class PeerToPeerClientData
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="PeerToPeerClientData"/> class.
    /// </summary>
    /// <param name="serialNumber">The serialNumber.</param>
    /// <param name="clientPublicEnpoint">The clientPublicEnpoint.</param>
    /// <param name="localEndPoint">The localEndPoint.</param>
    /// <param name="relayedStream">The relayedStream.</param>
    public PeerToPeerClientData(
      DeviceSerialNumber serialNumber,
      IPEndPoint clientPublicEnpoint,
      IPEndPoint localEndPoint,
      IStreamWrapper relayedStream)
    {
      // The serial number is not checked here; only the endpoints and the relayed stream are
      // required.
      Parameter.RequiresNotNull(clientPublicEnpoint, nameof(clientPublicEnpoint));
      Parameter.RequiresNotNull(localEndPoint, nameof(localEndPoint));
      Parameter.RequiresNotNull(relayedStream, nameof(relayedStream));

      this.SerialNumber = serialNumber;
      this.ClientPublicEnpoint = clientPublicEnpoint;
      this.LocalEndPoint = localEndPoint;
      // The relayed stream is used for the peer-to-peer exchange before any direct connection
      // exists.
      this.RelayedStream = relayedStream;
    }

    /// <summary>
    /// Gets a value indicating the IP address and port information that is contained in the client local endpoint.
    /// </summary>
    public IPEndPoint LocalEndPoint { get; private set; }

    /// <summary>
    /// Gets a value indicating the IP address and port information that is contained in the client public endpoint.
    /// </summary>
    public IPEndPoint ClientPublicEnpoint { get; private set; }

    /// <summary>
    /// Gets a value indicating the relayed stream
    /// </summary>
    public IStreamWrapper RelayedStream { get; private set; }

    /// <summary>
    /// Gets a value indicating the serial number
    /// </summary>
    public DeviceSerialNumber SerialNumber { get; private set; }

    /// <summary>
    /// Returns a string that represents the current object
    /// </summary>
    /// <returns>A string that represents the current object</returns>
    public override string ToString()
    {
      // Only the endpoints are printed; this text is written to the info log when the exchange
      // starts.
      return string.Format(CultureInfo.InvariantCulture, "LocalEndPoint: {0}, PublicEndPoint: {1}", this.LocalEndPoint, this.ClientPublicEnpoint);
    }
  }
}
