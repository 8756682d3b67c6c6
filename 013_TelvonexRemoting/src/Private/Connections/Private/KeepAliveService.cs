/*
 * Keeps each connection alive and detects silent peers. CheckKeepAlive starts a loop that writes a
 * keep-alive packet whenever writes or reads have been idle too long. The loop then sleeps until
 * the next write deadline plus up to a second of random jitter. It reports the connection faulted
 * when nothing has been read within KeepAliveReadTimeout or a send fails. PacketReader calls
 * ReceivedKeepAliveOn for incoming keep-alives, and it answers only if this side has been quiet.
 * Both paths stop on the connection's cancellation token and treat ObjectDisposedException as a
 * close.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Private.Common;
using Telvonex.Core.Threading;

namespace Telvonex.Remoting.Private.Connections.Private
{
    internal class KeepAliveService : IKeepAliveService
    {
        /// <summary>
        /// Exclusive upper bound, in milliseconds, of the jitter added to each wait.
        /// </summary>
        private static readonly int RandomInterval = 1000;
        private readonly ITimer timer;
        private readonly Lazy<IConnectionService> connectionService;
        private readonly Random random = new Random();

        public KeepAliveService(ITimer timer, Lazy<IConnectionService> connectionService)
        {
            this.timer = timer;
            this.connectionService = connectionService;
        }

        public void CheckKeepAlive(Connection connection)
        {
            var _ = connectionService.Create();
            CheckKeepAliveAsync(connection).CrashOnFaulted();
        }

        public void ReceivedKeepAliveOn(Connection connection)
        {
            Log.Debug("Received keep alive {0}", connection);
            var writeActivity = Timestamp.Now() - connection.WriteAlive;

            // Replies only when this side has written nothing for at least CheckKeepAliveInterval.
            // After a more recent write, the keep-alive goes unanswered.
            if (writeActivity >= Constants.CheckKeepAliveInterval)
            {
                SendKeepAliveResponseAsync(connection).CrashOnFaulted();
            }
        }

        private async Task SendKeepAliveResponseAsync(Connection connection)
        {
            // Set before the try so the catch can read it even if fetching connection.CT throws.
            // In that case the failure is reported, because None is never canceled.
            var ct = CancellationToken.None;
            try
            {
                ct = connection.CT;
                if (!ct.IsCancellationRequested)
                {
                    await SendKeepAliveAsync(connection, ct);
                }
            }
            catch (ObjectDisposedException ex)
            {
                // Closing
                Log.Debug($"Connection {connection} is being closed. {ex}");
            }
            catch (Exception ex)
            {
                // Errors that occur after cancellation are dropped without reporting a fault.
                if (!ct.IsCancellationRequested)
                {
                    Log.Warn("Failed to send keep alive response {0}, {1}", connection, ex.Message);
                    Faulted(connection);
                }
            }
        }

        private async Task CheckKeepAliveAsync(Connection connection)
        {
            var ct = CancellationToken.None;
            try
            {
                ct = connection.CT;
                while (!ct.IsCancellationRequested)
                {
                    var writeActivity = Timestamp.Now() - connection.WriteAlive;
                    var readActivity = Timestamp.Now() - connection.ReadAlive;

                    // Sends on either trigger: our own writes idle for CheckKeepAliveInterval, or
                    // the peer silent for CheckKeepAliveRead.
                    if (writeActivity >= Constants.CheckKeepAliveInterval ||
                        readActivity >= Constants.CheckKeepAliveRead)
                    {
                        await SendKeepAliveAsync(connection, ct);
                    }

                    var timeToNextCheck = GetTimeToNextCheck(connection);

                    var timerTimeStamp = Timestamp.Now();
                    await timer.Delay(timeToNextCheck);
                    // Timer lateness is measured so that a delayed wake-up does not by itself
                    // count against the read timeout.
                    var timerError = GetTimerError(timerTimeStamp, timeToNextCheck);

                    readActivity = Timestamp.Now() - connection.ReadAlive;

                    // For example, a 6 s wait that returns after 6.5 s gives a 0.5 s error, so the
                    // peer gets KeepAliveReadTimeout plus 0.5 s. An early wake-up gives a negative
                    // error and tightens the limit.
                    if (readActivity >= Constants.KeepAliveReadTimeout + timerError)
                    {
                        Log.Warn("No read activity for {0} on {1}", readActivity, connection);
                        Faulted(connection);
                        // Ends the loop so the fault is reported only once.
                        break;
                    }
                }
            }
            catch (ObjectDisposedException ex)
            {
                // Closing
                Log.Debug($"Connection {connection} is being closed. {ex}");
            }
            catch (Exception ex)
            {
                if (!ct.IsCancellationRequested)
                {
                    Log.Warn("Failed to send keep alive {0}, {1}", connection, ex.Message);
                    Faulted(connection);
                }
            }
        }

        private TimeSpan GetTimeToNextCheck(Connection connection)
        {
            var lastWrite = Timestamp.Now() - connection.WriteAlive;
            // Waits until the write-idle deadline. With an interval of 10 s and a last write 4 s
            // ago the wait is 6 s, while an overdue write gives zero. In both cases 0–999 ms of
            // jitter is added.
            var timeToNextCheck = Constants.CheckKeepAliveInterval - lastWrite;

            if (timeToNextCheck <= TimeSpan.Zero)
                timeToNextCheck = TimeSpan.Zero;

            timeToNextCheck += SmallRandomSpan();

            return timeToNextCheck;
        }

        private static TimeSpan GetTimerError(Timestamp timerTimeStamp, TimeSpan timeToNextCheck)
        {
            var timerError = Timestamp.Now() - timerTimeStamp - timeToNextCheck;

            if (timerError > Constants.MaxTimerErrorWarning)
                Log.Warn("Keep alive timer error {0}", timerError);

            return timerError;
        }

        private void Faulted(Connection connection)
        {
            Log.Warn("Keep alive activity error on {0}", connection);
            connectionService.Value.Faulted(connection, new CommunicationException("Keep alive error " + connection.RemoteUri));
        }

        private static Task SendKeepAliveAsync(Connection connection, CancellationToken ct)
        {
            Common.Trace.Log.Trace("Sending keep alive {0}", connection);

            return connection.WritePacketAsync(Constants.KeepAlivePacket, ct);
        }

        private TimeSpan SmallRandomSpan()
        {
            return TimeSpan.FromMilliseconds(random.Next(RandomInterval));
        }
    }
}
