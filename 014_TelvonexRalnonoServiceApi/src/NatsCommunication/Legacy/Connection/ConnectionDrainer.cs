/*
 * Drains a NATS connection and returns whether it can be treated as finished: true when it was
 * drained, was already closed or was never created, and false when draining was skipped or failed.
 * The connection's current state picks the path, and only a connected client with a positive
 * timeout is actually drained, after reconnects are switched off. Timeout, closed-connection and
 * other NATS errors, bare or wrapped in an AggregateException, are logged and turned into the same
 * bool, while any other exception propagates to the caller.
 */
using System.Diagnostics;
using System.Threading;

using Telvonex.Ralnono.ServiceApi.AsyncApi;
using Telvonex.Ralnono.ServiceApi.Logging;

using Microsoft.Extensions.Logging;

using NATS.Client;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.Legacy.Connection;

#pragma warning disable CA1812 // Microsoft.Extensions.DependencyInjection registrators make this type to apear as not used
/// <summary>
/// Holds no state of its own beyond the instance id, which is used only to tag log entries, so one
/// instance can drain any number of connections.
/// </summary>
internal class ConnectionDrainer(
#pragma warning restore CA1812
    ApplicationInstanceId applicationInstanceId,
    ILogger<ConnectionDrainer> logger) : IConnectionDrainer
{
    private readonly ApplicationInstanceId applicationInstanceId = applicationInstanceId;
    private readonly ILogger<ConnectionDrainer> logger = logger;

    public async Task<bool> DrainAsync(IConnection connection, TimeSpan timeout)
    {
        // A null connection means nothing was ever opened, so there is nothing left to flush and
        // the caller is told the connection is done.
        if (connection == null)
        {
#pragma warning disable CA2254 // Template should be a static expression
            logger.LogDebug(EventIds.ConnectionNotInitialized, "Nats client with id '{Id}' tried draining its connection before it was created.", applicationInstanceId);
#pragma warning restore CA2254 // Template should be a static expression
            return true;
        }

        try
        {
            var state = connection.State;
            // The cast truncates, so a timeout of 0.5 ms becomes 0 and takes the skip branch
            // below, just like zero or negative timeouts.
            var timeoutInMs = (int)timeout.TotalMilliseconds;

            switch (state)
            {
                case ConnState.CONNECTED:
                    if (timeoutInMs <= 0)
                    {
#pragma warning disable CA2254 // Template should be a static expression
                        logger.LogDebug("Skipped draining connection for Nats client with id '{Id}' as the drain timeout is zero.", applicationInstanceId);
#pragma warning restore CA2254 // Template should be a static expression
                        return false;
                    }

#pragma warning disable CA2254 // Template should be a static expression
                    logger.LogDebug("Nats client with id '{Id}' is draining its connection. Connection state is {State}, timeout is {Timeout} ms.", applicationInstanceId, connection.State, timeoutInMs);
#pragma warning restore CA2254 // Template should be a static expression

                    var stopwatch = Stopwatch.StartNew();

                    // Reconnects are turned off first so the client does not re-establish a
                    // dropped link while the drain is in progress.
                    connection.Opts.AllowReconnect = false;

                    // Waits up to timeoutInMs for pending work to be flushed; a timeout surfaces
                    // as an exception handled by the first catch filter.
                    await connection.DrainAsync(timeoutInMs);

                    stopwatch.Stop();
#pragma warning disable CA2254 // Template should be a static expression
                    logger.LogDebug("Nats client with id '{Id}' finished draining connection. Elapsed time for draining: {DrainingTime}", applicationInstanceId, stopwatch.Elapsed);
#pragma warning restore CA2254 // Template should be a static expression
                    return true;
                // Case labels match by value regardless of their order, so CLOSED is still handled
                // by its own case below, while every other state, reconnecting included, lands
                // here.
                case ConnState.DISCONNECTED:
                case ConnState.DRAINING_PUBS:
                default:
#pragma warning disable CA2254 // Template should be a static expression
                    logger.LogDebug("Skipped draining connection for Nats client with id '{Id}' as the connection was in state {State}.", applicationInstanceId, state);
#pragma warning restore CA2254 // Template should be a static expression
                    return false;
                case ConnState.CLOSED:
                    // Connection may have been closed as the result of an error,
                    // but we can assume in this cas that everything is resolved.
#pragma warning disable CA2254 // Template should be a static expression
                    logger.LogDebug("Skipped draining connection for Nats client with id '{Id}' as the connection is closed already.", applicationInstanceId);
#pragma warning restore CA2254 // Template should be a static expression
                    return true;
            }
        }
        catch (Exception ex) when (IsOfTypeOrAggregateExceptionWithBaseType<NATSTimeoutException>(ex))
        {
            // A timeout may coincide with the connection closing during the drain; a closed
            // connection counts as finished, so this still reports success.
            if (connection.State == ConnState.CLOSED)
            {
                logger.LogInformation(ex, "Nats client with id '{Id}' failed draining its connection, probably because the connection became closed during draining.", applicationInstanceId);
                return true;
            }

            logger.LogWarning(ex, "Nats client with id '{Id}' failed draining its connection. Supplied timeout was {TimeoutInMilliseconds} ms.", applicationInstanceId, (int)timeout.TotalMilliseconds);
            return false;
        }
        catch (Exception ex) when (IsOfTypeOrAggregateExceptionWithBaseType<NATSConnectionClosedException>(ex))
        {
            // Raised when the drain is started on a connection that is already closed, which
            // leaves the same outcome as the CLOSED case.
            logger.LogInformation(ex, "Nats client with id '{Id}' failed draining its connection as the connection is already closed.", applicationInstanceId);
            return true;
        }
        catch (Exception ex) when (IsOfTypeOrAggregateExceptionWithBaseType<NATSException>(ex))
        {
            // Filters are tried in order, so this broader filter only handles the NATS errors that
            // the timeout and closed-connection filters above did not match.
            logger.LogWarning(EventIds.DrainingFailed, ex, "Nats client with id '{Id}' encountered an unexpected problem draining its connection.", applicationInstanceId);
            return false;
        }
    }

    /// <summary>
    /// Lets the catch filters recognise the same error whether it is thrown directly or wrapped by
    /// asynchronous code.
    /// </summary>
    private static bool IsOfTypeOrAggregateExceptionWithBaseType<T>(Exception ex) where T : Exception
    {
        // For an AggregateException wrapping a NATSTimeoutException, GetBaseException unwraps to
        // the inner exception and the check for that type succeeds; a plain exception is tested as
        // it is.
        return (ex is AggregateException && ex.GetBaseException() is T) || ex is T;
    }
}
