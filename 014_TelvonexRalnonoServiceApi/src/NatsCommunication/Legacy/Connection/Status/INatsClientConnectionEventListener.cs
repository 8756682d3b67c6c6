/*
 * Receives a connection event together with a client id and a connection state.
 */
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Status;

public interface INatsClientConnectionEventListener
{
    void OnConnectionEvent(ConnectionEvent connectionEvent, string clientId, ConnectionState connectionState);
}
