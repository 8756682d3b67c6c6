/*
 * Drains a NATS.Client connection within a timeout and asynchronously returns a bool.
 */
using JetBrains.Annotations;
using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection;

internal interface IConnectionDrainer
{
    Task<bool> DrainAsync(IConnection connection, TimeSpan timeout);
}
