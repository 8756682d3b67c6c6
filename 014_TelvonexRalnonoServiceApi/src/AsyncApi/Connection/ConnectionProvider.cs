/*
 * Lazily creates and caches one connected channel connection per client, with a one-slot semaphore
 * guarding both creation and disposal. GetConnectionAsync returns the cached connection, or
 * builds, connects and stores a new one, and wraps failures other than cancellation in
 * ConnectionException. DisposeAsync marks the provider disposed and waits a bounded time for the
 * semaphore. It then disposes the connection with a draining timeout equal to the wait time left,
 * floored at a minimum.
 */
using Telvonex.Ralnono.ServiceApi.AsyncApi.Exceptions;
using Telvonex.Ralnono.ServiceApi.AsyncApi.RetrialHandling;
using Telvonex.Ralnono.ServiceApi.Logging;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace Telvonex.Ralnono.ServiceApi.AsyncApi.Connection;

[UsedImplicitly]
internal sealed class ConnectionProvider : IConnectionProvider
{
    /// <summary>
    /// The overall budget for waiting on the semaphore plus draining; MinimumConnectionDrainTimeout
    /// is the floor for the draining part.
    /// </summary>
    private static readonly TimeSpan DisposeConnectionTimeout = TimeSpan.FromSeconds(30);
    private static readonly TimeSpan MinimumConnectionDrainTimeout = TimeSpan.FromSeconds(5);

    private bool disposed;
    private readonly ILogger<ConnectionProvider> logger;
    private readonly IResiliencePipelineFactory resiliencePipelineFactory;
    private readonly SemaphoreSlim connectionSemaphore = new(1, 1);
    private readonly Func<ApplicationInstanceId, IResiliencePipelineFactory, IChannelConnection> channelConnectionFactoryFunc;
    private IChannelConnection? connection;

    public ConnectionProvider(ILogger<ConnectionProvider> logger,
        ApplicationInstanceId applicationInstanceId,
        IResiliencePipelineFactory resiliencePipelineFactory,
        Func<ApplicationInstanceId, IResiliencePipelineFactory, IChannelConnection> channelConnectionFactoryFunc)
    {
        this.logger = logger;
        ApplicationInstanceId = applicationInstanceId;
        this.resiliencePipelineFactory = resiliencePipelineFactory;
        this.channelConnectionFactoryFunc = channelConnectionFactoryFunc;
    }

    public ApplicationInstanceId ApplicationInstanceId { get; }

    public async Task<IChannelConnection> GetConnectionAsync(CancellationToken ct = default)
    {
        ThrowIfDisposed();
        // Tracks whether the wait succeeded, so finally releases only a slot this call holds; a
        // wait canceled through ct leaves it false.
        var connectionSemaphoreWasTaken = false;
        try
        {
            // One caller at a time, so concurrent first calls create only one connection.
            await connectionSemaphore.WaitAsync(ct);
            connectionSemaphoreWasTaken = true;
            if (connection is not null)
            {
                logger.LogTrace("Reusing existing connection.");
                return connection;
            }

            var pendingConnection = channelConnectionFactoryFunc(ApplicationInstanceId, resiliencePipelineFactory);

            try
            {
                await pendingConnection.ConnectAsync(ct);
                // Stored only after connecting, so a failed attempt leaves nothing cached and the
                // next call tries again.
                connection = pendingConnection;
            }
            catch (Exception)
            {
                // The half-made connection is disposed before rethrowing so it is not leaked; the
                // outer handlers then log and wrap the error.
                await pendingConnection.DisposeAsync();
                throw;
            }

            logger.LogTrace("Created new connected connection.");

            return connection;
        }
        catch (OperationCanceledException oce)
        {
            // Cancellation, whether from WaitAsync or ConnectAsync, is logged and rethrown as is,
            // not wrapped in ConnectionException.
            logger.LogDebug(oce,
                "Creating a connection for async api client {Name} was canceled.",
                ApplicationInstanceId);
            throw;
        }
        catch (Exception exc)
        {
            logger.LogWarning(EventIds.ConnectionCreationFailed,
                exc,
                "Failed creating a connection for async api client {Name}.",
                ApplicationInstanceId);
            throw new ConnectionException($"Failed creating a connection for async api client {ApplicationInstanceId}.", exc);
        }
        finally
        {
            if (connectionSemaphoreWasTaken)
            {
                connectionSemaphore.Release();
            }
        }
    }

    public async ValueTask DisposeAsync()
    {
        if (disposed)
        {
            return;
        }

        // Set before waiting, so calls to GetConnectionAsync made from now on throw
        // ObjectDisposedException.
        disposed = true;
        var timeBeforeWaitForConnection = DateTime.UtcNow;
        // A bounded wait with no cancellation; it returns false after 30 seconds if a caller still
        // holds the semaphore.
        var connectionSemaphoreWasTaken = await connectionSemaphore.WaitAsync(DisposeConnectionTimeout, CancellationToken.None);

        logger.LogTrace("Disposing {ClassName} related to async api client with id '{Id}'",
            nameof(ConnectionProvider),
            ApplicationInstanceId);

        if (connectionSemaphoreWasTaken)
        {
            try
            {
                var usedTime = DateTime.UtcNow - timeBeforeWaitForConnection;
                await DisposeConnectionAsync(usedTime);
            }
            finally
            {
                connectionSemaphore.Release();
                connectionSemaphore.Dispose();
            }
        }
        else
        {
            logger.LogWarning("Async api client with id '{Id}' tried disposing its connection but could not get access.", ApplicationInstanceId);
        }
    }

    private async Task DisposeConnectionAsync(TimeSpan usedTime)
    {
        if (connection is null)
        {
            logger.LogDebug(EventIds.ConnectionNotInitialized,
                "Async api client with id '{Id}' tried disposing its connection before it was created.",
                ApplicationInstanceId);
            return;
        }

        // Draining gets the part of the 30-second budget not spent waiting; e.g. 10 seconds of
        // waiting leaves 20, while 28 seconds leaves 2, which is raised to the 5-second floor.
        var drainingTimeout = DisposeConnectionTimeout - usedTime;

        if (drainingTimeout < MinimumConnectionDrainTimeout)
        {
            drainingTimeout = MinimumConnectionDrainTimeout;
            logger.LogWarning("Async api client with id '{Id}' tried disposing its connection but timed out waiting getting access. " +
                              "Using {DrainingTimeout} for draining.",
                ApplicationInstanceId,
                drainingTimeout);
        }

        connection.ConnectionDrainTimeoutTimeSpan = drainingTimeout;
        await connection.DisposeAsync();

        // Cleared after disposal so the provider holds no reference to a disposed connection.
        connection = null;
        logger.LogTrace("Async api client with id '{Id}' disposed its connection.", ApplicationInstanceId);
    }

    private void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(
                nameof(ConnectionProvider),
                $"Object related to client with id '{ApplicationInstanceId}' is disposed.");
        }
    }
}
