/*
 * Outcome of removing a handler: either Removed or LastRemoved.
 */
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Subscriptions;

internal enum RemoveHandlerResult
{
    Removed,
    LastRemoved
}
