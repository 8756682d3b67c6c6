/*
 * Connection events for NATS.Client connections, including server discovery and lame duck mode.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Status;

public enum ConnectionEvent
{
    ConnectionEstablished,
    ConnectionReconnected,
    ConnectionDisconnected,
    ConnectionClosed,
    ServerDiscovered,
    LameDuckModeEntered
}
