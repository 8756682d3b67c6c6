/*
 * Connection states, with Undefined as the default zero value.
 */
using NATS.Client.Core;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Connection.Status;

public enum ConnectionState
{
    Undefined,
    Connected,
    Closed,
    Connecting,
    Reconnecting
}
