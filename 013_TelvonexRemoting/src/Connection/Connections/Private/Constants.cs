using System;

namespace Telvonex.Remoting.Connection.Connections.Private
{
  internal static class Constants
  {
    /// <summary>
    /// An empty packet is the keep-alive marker on the wire.
    /// </summary>
    public static readonly byte[] KeepAlivePacket = new byte[0];
    public static readonly TimeSpan CheckKeepAliveInterval = TimeSpan.FromSeconds(15);
    /// <summary>
    /// Read idleness threshold for sending a probe; it stays below KeepAliveReadTimeout so probes
    /// can be answered first.
    /// </summary>
    public static readonly TimeSpan CheckKeepAliveRead = TimeSpan.FromSeconds(20);
    public static readonly TimeSpan KeepAliveReadTimeout = TimeSpan.FromSeconds(59); // must be longer than max request time to server on mobile and less or eq http connection timeout
    public static readonly TimeSpan MaxTimerErrorWarning = TimeSpan.FromSeconds(5);
  }
}
