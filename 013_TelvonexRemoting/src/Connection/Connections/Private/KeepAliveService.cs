/*
 * Keeps one connection alive by sending empty packets when it has been quiet, and faults it when
 * nothing has been read for too long. CheckKeepAlive starts a background loop that compares the
 * connection's write and read stamps with the intervals in Constants. It then sleeps on the
 * injected timer until the next write is due, and repeats until the connection's token is
 * canceled. ReceivedKeepAliveOn answers a peer's keep-alive only when this side has not written
 * recently. Failures go to the connection service's Faulted, except after cancellation or
 * disposal.
 */
using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.Connections.Private
{
  internal class KeepAliveService : IKeepAliveService
  {
    /// <summary>
    /// This is the exclusive upper bound, in milliseconds, of the jitter added to each wait.
    /// </summary>
    private static readonly int RandomInterval = 1000; // millisec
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
      connectionService.Create();
      // The loop task is not awaited, so this returns at once.
      CheckKeepAliveAsync(connection).RunningInBackground();
    }

    public void ReceivedKeepAliveOn(Connection connection)
    {
      Log.Debug("Received keep alive {0}", connection);
      // For example, if the last write was 10 s ago nothing is sent; at 15 s or more a keep-alive
      // packet is written.
      if (Timestamp.Now() - connection.WriteAlive >= Constants.CheckKeepAliveInterval)
        SendKeepAliveResponseAsync(connection).RunningInBackground();
    }

    private async Task SendKeepAliveResponseAsync(Connection connection)
    {
      CancellationToken ct = CancellationToken.None;
      try
      {
        ct = connection.CT;
        if (ct.IsCancellationRequested) return;
        await SendKeepAliveAsync(connection, ct);
      }
      catch (ObjectDisposedException)
      {

      }
      catch (Exception e)
      {
        // After Dispose, reading CT throws ObjectDisposedException and a pending write fails
        // through cancellation; both end silently instead of faulting.
        if (ct.IsCancellationRequested) return;
        Log.Warn("Failed to send keep alive response {0}, {1}", connection, e.Message);
        Faulted(connection);
      }
    }

    private async Task CheckKeepAliveAsync(Connection connection)
    {
      CancellationToken ct = CancellationToken.None;
      try
      {
        ct = connection.CT;
        while (!ct.IsCancellationRequested)
        {
          TimeSpan writeFor = Timestamp.Now() - connection.WriteAlive; 
          TimeSpan readFor = Timestamp.Now() - connection.ReadAlive; 
          // A keep-alive is sent when writes have been idle for 15 s or reads for 20 s, so a
          // silent peer is prompted well before the 59 s read timeout.
          if (writeFor >= Constants.CheckKeepAliveInterval || readFor >= Constants.CheckKeepAliveRead)
            await SendKeepAliveAsync(connection, ct);

          TimeSpan timeToNextCheck = GetTimeToNextCheck(connection);
          Timestamp timerTimeStamp = Timestamp.Now();
          await timer.Delay(timeToNextCheck);
          // The timer error is how much longer the delay took than requested. It is added to the
          // read timeout below so that a late timer does not, by itself, fault the connection.
          TimeSpan timerError = GetTimerError(timerTimeStamp, timeToNextCheck);

          readFor = Timestamp.Now() - connection.ReadAlive;
          // For example, asking for 5 s and sleeping 5.3 s gives an error of 0.3 s, so reads must
          // have been idle for at least 59.3 s.
          if (readFor >= Constants.KeepAliveReadTimeout + timerError)
          {
            Log.Warn("No read activity for {0} on {1}", readFor, connection);
            Faulted(connection);
            break;
          }
        }
      }
      catch (ObjectDisposedException)
      {

      }
      catch (Exception e)
      {
        if (ct.IsCancellationRequested) return;
        Log.Warn("Failed to send keep alive {0}, {1}", connection, e.Message);
        Faulted(connection);
      }
    }

    private TimeSpan GetTimeToNextCheck(Connection connection)
    {
      TimeSpan writeFor = Timestamp.Now() - connection.WriteAlive;
      // For example, a last write 10 s ago gives 15 − 10 = 5 s plus 0–999 ms. A last write 20 s
      // ago gives −5 s, which is clamped to zero, leaving only the jitter.
      TimeSpan timeToKeepAlive = Constants.CheckKeepAliveInterval - writeFor;
      if (timeToKeepAlive <= TimeSpan.Zero) timeToKeepAlive = TimeSpan.Zero;
      timeToKeepAlive += SmallRandomSpan();
      return timeToKeepAlive;
    }

    private static TimeSpan GetTimerError(Timestamp timerTimeStamp, TimeSpan timeToNextCheck)
    {
      TimeSpan timerError = Timestamp.Now() - timerTimeStamp - timeToNextCheck;
      if (timerError > Constants.MaxTimerErrorWarning) Log.Warn("Keep alive timer error {0}", timerError);
      return timerError;
    }

    private void Faulted(Connection connection)
    {
      Log.Warn("Keep alive activity error on {0}", connection);
      connectionService.Value.Faulted(connection, new CommunicationException("Keep alive error " + connection.RemoteUri?.ToString()));
    }

    private static Task SendKeepAliveAsync(Connection connection, CancellationToken ct)
    {
      Telvonex.Remoting.Connection.Common.Trace.Log.Trace("Sending keep alive {0}", connection);
      // The keep-alive is the empty packet from Constants, written through the connection so that
      // a successful send also moves its write stamp.
      return connection.WritePacketAsync(Constants.KeepAlivePacket, ct);
    }

    private TimeSpan SmallRandomSpan()
    {
      return TimeSpan.FromMilliseconds(random.Next(RandomInterval));
    }
  }
}
