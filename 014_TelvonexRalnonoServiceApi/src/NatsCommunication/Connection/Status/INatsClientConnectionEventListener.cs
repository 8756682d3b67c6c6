/*
 * Receives a connection event together with a client id and a connection state.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Status;

public interface INatsClientConnectionEventListener
{
    void OnConnectionEvent(ConnectionEvent connectionEvent, string clientId, ConnectionState connectionState);
}
