/*
 * Connection events passed to listeners, from establishment through lame duck mode.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Status;

public enum ConnectionEvent
{
    MessageDropped,
    ConnectionEstablished,
    ReconnectionFailed,
    ConnectionDisconnected,
    LameDuckModeEntered
}
