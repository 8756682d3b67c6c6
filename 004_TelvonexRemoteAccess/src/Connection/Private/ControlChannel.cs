/*
 * Keeps one TURN allocation on the control stream alive and uses that stream to open relayed data
 * channels to devices. The constructor copies the stream, allocation and credentials out of
 * ControlChannelParameters and starts a background loop that refreshes the allocation every two
 * minutes. Connecting a data channel, refreshing and the final delete allocation all take
 * connectionAsyncLock, so only one of them uses the control stream at a time. Dispose, whether
 * called by an owner or by the refresh loop after a TURN error, cancels the shared token source
 * once and hands cleanup to CloseAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.RemoteAccess.Device;
using Telvonex.RemoteAccess.Net;
using Telvonex.RemoteAccess.Turn;

namespace Telvonex.RemoteAccess.Connection.Private
{
    internal class ControlChannel : IControlChannel
    {
        /// <summary>
        /// Minutes between allocation refreshes; passed to TimeSpan.FromMinutes, so 2 gives a 120
        /// second wait before each refresh.
        /// </summary>
        private const int AllocationRefreshTime = 2;

        private readonly ILog log = Log.Create();
        private readonly IIceConnectionService iceConnectionService;
        private readonly ITurnService turnService;
        /// <summary>
        /// Devices served through this channel, starting with the one it was created for;
        /// ConnectDataChannelAsync appends without checking for duplicates.
        /// </summary>
        private readonly List<DeviceSerialNumber> serialNumbers;
        private readonly ControlChannelParameters parameters;
        /// <summary>
        /// Shared by the refresh loop and Dispose: cancelling it stops the loop, and CloseAsync
        /// disposes it at the end.
        /// </summary>
        private readonly CancellationTokenSource cts;
        /// <summary>
        /// Serializes requests on the control stream so a refresh, a connect request and the delete
        /// allocation do not interleave.
        /// </summary>
        private readonly AsyncLock connectionAsyncLock = new AsyncLock();
        private readonly object disposeLock = new object();
        private bool isDisposed = false;

        public ControlChannel(ControlChannelParameters parameters, IIceConnectionService iceConnectionService, ITurnService turnService)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            this.iceConnectionService = iceConnectionService;
            this.turnService = turnService;
            this.parameters = parameters;
            ControlStream = parameters.ControlStream;
            AllocationResult = parameters.AllocationResult;
            ControlChannelCredentials = parameters.ControlChannelCredentials;
            DeviceSignalChannelInfo = parameters.DeviceSignalChannelInfo;
            serialNumbers = new List<DeviceSerialNumber> { parameters.DeviceSerialNumber };

            cts = new CancellationTokenSource();

            log.Info("Creating control channel");
            // Started after every field it reads is set; the first refresh happens one refresh
            // period after construction.
            StartAllocationRefresh(cts.Token);
        }

        /// <summary>
        /// Same endpoint that IceConnectionService connected the control stream to.
        /// </summary>
        public IPEndPoint StunServer => parameters.DeviceSignalChannelInfo.SignalServerEndpoint;
        public DeviceSignalChannelInfo DeviceSignalChannelInfo { get; private set; }
        public IStreamWrapper ControlStream { get; private set; }
        public AllocationResult AllocationResult { get; }
        public NetworkCredential ControlChannelCredentials { get; }

        /// <summary>
        /// An async method that indicates if a specific device serial number is being used
        /// </summary>
        /// <param name="deviceSerialNumber">The device serial number for which the query is done</param>
        /// <param name="ct">A CancellationToken to cancel the request</param>
        /// <returns>True if in use, false if not</returns>
        public async Task<bool> IsSerialNumberInUseAsync(DeviceSerialNumber deviceSerialNumber, CancellationToken ct)
        {
            // Waits for any running connect, refresh or close, so the answer reflects a completed
            // list.
            using (await connectionAsyncLock.LockAsync(ct))
            {
                return serialNumbers.Any(s => s == deviceSerialNumber);
            }
        }

        public async Task<IStreamWrapper> ConnectDataChannelAsync(DeviceSerialNumber deviceSerialNumber, CancellationToken ct)
        {
            using (await connectionAsyncLock.LockAsync(ct))
            {
                log.Info("Connect data channel for: {0}, {1}", deviceSerialNumber, parameters.DeviceSignalChannelInfo.DeviceSignalChannelEndpoint);
                // The connect request goes out over the control stream, which is why this runs
                // under the lock; the serial number is recorded only if the data channel opened
                // without an exception.
                var wrapper = await iceConnectionService.GetDataChannelAsync(deviceSerialNumber, parameters, ct);
                serialNumbers.Add(deviceSerialNumber);
                return wrapper;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Get ourselves inside a lock so that we are only one if called from different threads.
            lock (disposeLock)
            {
                // A second call, such as the refresh loop's Dispose after an owner already
                // disposed, returns here without closing again.
                if (isDisposed)
                    return;

                if (disposing)
                {
                    isDisposed = true;

                    // A refresh failure may already have cancelled the token; in that case it is
                    // not cancelled again here. The stream and the token source are released by
                    // CloseAsync.
                    if (!cts.IsCancellationRequested)
                    {
                        cts.Cancel();
                    }
                }
            }

            // Runs outside disposeLock; CloseAsync sends the delete allocation request and then
            // disposes the stream.
            if (disposing)
                CloseAsync().FailOnFaulted();
        }

        /// <summary>
        /// Called from Dispose; exceptions other than the three caught kinds escape to the returned
        /// task, after the finally block has still released the stream and token source.
        /// </summary>
        private async Task CloseAsync()
        {
            try
            {
                log.Info("Closing control channel");

                // The token source has already been cancelled by Dispose, so it is not used here.
                using (await connectionAsyncLock.LockAsync(CancellationToken.None).ConfigureAwait(false))
                {
                    if (ControlStream != null)
                    {
                        await turnService.DeleteAllocationAsync(ControlStream, AllocationResult,
                                ControlChannelCredentials, CancellationToken.None);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                log.Debug("Delete allocation refresh stopped because operation was canceled");
            }
            catch (TurnCommunicationException e)
            {
                log.Warn("Error when sending a delete allocation refresh. {0}", e);
            }
            catch (ObjectDisposedException e)
            {
                log.Debug("Delete allocation refresh failed. {0}", e.Message);
            }
            finally
            {
                // Runs whether or not the delete request succeeded, so a failed delete still
                // releases the stream.
                ControlStream?.Dispose();
                ControlStream = null;
                cts.Dispose();
            }
        }

        private void StartAllocationRefresh(CancellationToken ct)
        {
            log.Debug("Start allocation refresh");
            // Runs on the thread pool and is not awaited; the loop ends once the token is
            // cancelled, by Dispose or by a refresh error.
            Task.Run(async () =>
                {
                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            await Task.Delay(TimeSpan.FromMinutes(AllocationRefreshTime), ct);

                            // Uses cts.Token, the same token as ct here, so a cancel while waiting
                            // for the lock also ends this iteration.
                            using (await connectionAsyncLock.LockAsync(cts.Token))
                            {
                                if (ControlStream != null)
                                {
                                    await turnService.RefreshAllocationAsync(ControlStream, AllocationResult,
                                        ControlChannelCredentials, ct);
                                }
                            }
                        }
                        catch (OperationCanceledException)
                        {
                            // After a cancel the while condition is false, so the loop exits and
                            // falls through to Dispose.
                            log.Debug("Allocation refresh stopped because operation was cancelled");
                        }
                        catch (TurnCommunicationException e)
                        {
                            log.Warn("Error when sending a allocation refresh. {0}", e);

                            try
                            {
                                // Cancelling stops the loop so a failed allocation is not
                                // refreshed again; the Dispose after the loop then finds the token
                                // already cancelled and goes straight to CloseAsync.
                                cts.Cancel();
                            }
                            catch (ObjectDisposedException)
                            {
                                log.Debug("Object disposed while waiting for refresh. {0}", e);
                            }
                        }
                        catch (ObjectDisposedException e)
                        {
                            // Logged only; the loop keeps running as long as the token is not
                            // cancelled.
                            log.Debug("Object disposed while waiting for refresh. {0}", e);
                        }
                    }

                    // Tears the channel down once refreshing stops. After an explicit Dispose this
                    // call returns early because isDisposed is set; after a refresh error it is
                    // the call that deletes the allocation and closes the stream.
                    Dispose();
                },
                ct).FailOnFaulted();
        }
    }
}
