namespace Telvonex.RemoteAccess.PeerToPeer.Private
{
  using System;
  using System.Threading;

  /// <summary>
  /// A timer specifically for P2P connections.
  /// </summary>
  internal class ConnectionTimer : IConnectionTimer, IDisposable
  {
    /// <summary>
    /// Created without a due time, so it does not fire until StartTimer is called.
    /// </summary>
    private readonly Timer timer;

    private bool isDisposed;

    /// <summary>
    /// Initializes a new instance of the <see cref="ConnectionTimer" /> class.
    /// </summary>
    public ConnectionTimer()
    {
      // Callbacks run on thread pool threads, so Tick handlers may run concurrently with each
      // other and with the caller.
      this.timer = new System.Threading.Timer(this.TimerTick);
    }

    /// <inheritdoc />
    public event EventHandler<EventArgs> Tick;

    /// <inheritdoc />
    public TimeSpan Interval { get; set; }

    /// <inheritdoc />
    public void StartTimer()
    {
      this.ThrowIfDisposed();
      // Interval is both the first delay and the period; changing Interval later has no effect
      // until StartTimer is called again.
      this.timer.Change(this.Interval, this.Interval);
    }

    /// <inheritdoc />
    public void StopTimer()
    {
      this.ThrowIfDisposed();
      // Infinite due time and period suspend the timer without disposing it, so it can be
      // restarted.
      this.timer.Change(Timeout.Infinite, Timeout.Infinite);
    }

    /// <inheritdoc />
    public void Dispose()
    {
      this.Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Fires the Tick event
    /// </summary>
    /// <param name="e">Event data.</param>
    protected virtual void OnTick(EventArgs e)
    {
      this.RaiseEvent(this.Tick, e);
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources.
    /// </summary>
    /// <param name="disposing"><c>false</c> to release only unmanaged resources when being called from the runtime finalizer; otherwise <c>true</c>.</param>
    protected virtual void Dispose(bool disposing)
    {
      if (!this.isDisposed)
      {
        if (disposing)
        {
          this.DisposeManagedResources();
        }

        // The flag makes repeated Dispose calls harmless; later Start or Stop calls throw
        // ObjectDisposedException.
        this.isDisposed = true;
      }
    }

    private void RaiseEvent<T>(EventHandler<T> handler, T e)
      where T : EventArgs
    {
      // Tick is read once into a local, so a handler removed concurrently does not cause a null
      // call.
      if (handler != null)
      {
        handler(this, e);
      }
    }

    /// <summary>
    /// A tick can still arrive briefly after StopTimer or Dispose, since callbacks may already be
    /// queued.
    /// </summary>
    private void TimerTick(object state)
    {
      this.OnTick(EventArgs.Empty);
    }

    private void DisposeManagedResources()
    {
      this.timer.Dispose();
    }

    private void ThrowIfDisposed()
    {
      if (this.isDisposed)
      {
        throw new ObjectDisposedException(this.GetType().FullName);
      }
    }
  }
}
