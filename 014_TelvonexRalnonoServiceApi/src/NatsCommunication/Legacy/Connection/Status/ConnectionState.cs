/*
 * Connection states for NATS.Client connections, including two draining phases; Undefined is the
 * zero default.
 */
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection.Status;

public enum ConnectionState
{
    Undefined,
    Disconnected,
    Connected,
    Closed,
    Connecting,
    Reconnecting,
    DrainingSubs,
    DrainingPubs
}
