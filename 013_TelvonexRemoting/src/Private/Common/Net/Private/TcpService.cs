/*
 * Opens TCP listeners and creates TCP connections, both accepted and outgoing, wrapping each
 * connected client and its network stream in a TcpStream marked as server side or client side.
 * Outgoing connects pass through overloads that default to the loopback address and a ten-second
 * timeout, and that resolve a host name to an IPv4 address. They end in a callback-based connect
 * driven by one TaskCompletionSource. The connect callback, the injected timer and the
 * cancellation token race to complete that source, and the first one wins; a timeout or a
 * cancellation also closes the client.
 */
using Telvonex.Core.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Common.Net.Private
{
  class TcpService : ITcpService
  {
    /// <summary>
    /// Used by the ConnectAsync overloads that take no timeout argument.
    /// </summary>
    private static readonly TimeSpan DefaultConnectTimout = TimeSpan.FromSeconds(10.0);
    private readonly ITimer timer;

    public TcpService(ITimer timer)
    {
      this.timer = timer;
    }

    public TcpServer StartServer(int port = 0)
    {
      // Binds on all interfaces; port 0 lets the operating system choose a free port.
      return StartServer(new IPEndPoint(IPAddress.Any, port));
    }

    public TcpServer StartServer(IPEndPoint localEndPoint)
    {
      TcpListener tcpListener = new TcpListener(localEndPoint);
      tcpListener.Start();
      return new TcpServerImpl(tcpListener);
    }

    public async Task<TcpStream> AcceptConnectionAsync(TcpServer tcpServer, CancellationToken ct)
    {
      TcpServerImpl tcpServerImpl = TcpServerImpl.From(tcpServer);
      try
      {
        TcpClient tcpClient = await tcpServerImpl.TcpListener.AcceptTcpClientAsync().WithCancellation<TcpClient>(ct);
        // Linger is on for 3 seconds, so closing the client waits up to three seconds for unsent
        // data.
        tcpClient.LingerState = new LingerOption(true, 3);
        Stream stream = tcpClient.GetStream();
        return TcpStream.CreateServerStream(tcpClient, stream);
      }
      catch (ObjectDisposedException)
      {
        // Stopping the listener disposes it, so a pending accept throws ObjectDisposedException.
        // Rethrowing it as a cancellation makes a server shutdown look like a cancelled accept to
        // the caller.
        throw new TaskCanceledException();
      }
    }

    public Task<TcpStream> ConnectAsync(int port, CancellationToken ct)
    {
      return this.ConnectAsync(port, TcpService.DefaultConnectTimout, ct);
    }

    public Task<TcpStream> ConnectAsync(int port, TimeSpan timeout, CancellationToken ct)
    {
      return this.ConnectAsync(new IPEndPoint(IPAddress.Loopback, port), timeout, ct);
    }

    public Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, CancellationToken ct)
    {
      return this.ConnectAsync(remoteEndPoint, TcpService.DefaultConnectTimout, ct);
    }

    public async Task<TcpStream> ConnectAsync(EndPoint remoteEndPoint, TimeSpan timeout, CancellationToken ct)
    {
      TcpClient tcpClient = new TcpClient();
      await this.ConnectAsync(tcpClient, remoteEndPoint, timeout, ct);
      tcpClient.LingerState = new LingerOption(true, 3);
      Stream stream = tcpClient.GetStream();
      return TcpStream.CreateClientStream(tcpClient, stream);
    }

    private async Task ConnectAsync(TcpClient tcpClient, EndPoint remoteEndPoint, TimeSpan timout, CancellationToken ct)
    {
      IPEndPoint ipEndPoint = remoteEndPoint as IPEndPoint;
      if (ipEndPoint != null)
      {
        await this.ConnectAsync(tcpClient, ipEndPoint.Address, ipEndPoint.Port, timout, ct);
      }
      else
      {
        // Any endpoint that is not an IPEndPoint is cast here, so an EndPoint type other than
        // DnsEndPoint throws InvalidCastException.
        DnsEndPoint dnsEndPoint = (DnsEndPoint) remoteEndPoint;
        IPAddress address = await TcpService.ResolveHostAsync(dnsEndPoint.Host);
        await this.ConnectAsync(tcpClient, address, dnsEndPoint.Port, timout, ct);
      }
    }

    private Task ConnectAsync(TcpClient tcpClient, IPAddress address, int port, TimeSpan timout, CancellationToken ct)
    {
      TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
      try
      {
        tcs.TrySetCanceledFrom<bool>(ct);
        // The timer fires even after the connect has finished; TrySetTimoutException checks the
        // task state, so a finished connect keeps its result.
        this.timer.TriggerAfter(timout, () => TcpService.TrySetTimoutException(tcs, tcpClient, address, port));
        AsyncCallback callback;
        callback = ar =>
        {
          try
          {
            // If a timeout or cancellation has already closed the client, this throws. The
            // TrySetException that follows then does nothing, because the task is already
            // complete.
            tcpClient.EndConnect(ar);
            tcs.TrySetResult(true);
          }
          catch (Exception ex)
          {
            tcs.TrySetException(ex);
          }
        };
        tcpClient.BeginConnect(address, port, callback, null);
        CancellationTokenRegistration ctr = ct.Register(() => TcpService.Cancel(tcs, tcpClient));
        // Disposes the registration however the task ends, so the token no longer refers to the
        // client.
        tcs.Task.ContinueWith(_ => ctr.Dispose());
      }
      catch (Exception ex)
      {
        Log.Warn("Error {0}", ex);
        tcs.TrySetException(ex);
      }
      return tcs.Task;
    }

    private static async Task<IPAddress> ResolveHostAsync(string host)
    {
      try
      {
        IPAddress address;
        if (IPAddress.TryParse(host, out address))
          return address;
        IPHostEntry hostEntry = await Dns.GetHostEntryAsync(host);
        // Only IPv4 addresses are taken, so a host that resolves only to IPv6 addresses fails with
        // EndpointNotFoundException.
        address = hostEntry.AddressList.FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
        if (address == null)
          throw new EndpointNotFoundException("Unable to resolve host name " + host);
        return address;
      }
      catch (SocketException ex)
      {
        // DNS failures reach the caller as the same exception type as an unresolvable name.
        throw new EndpointNotFoundException("Unable to resolve host name " + host, ex);
      }
    }

    private static void TrySetTimoutException(TaskCompletionSource<bool> tcs, TcpClient tcpClient, IPAddress address, int port)
    {
      if (tcs.Task.Status != TaskStatus.RanToCompletion && tcs.Task.Status != TaskStatus.Canceled && tcs.Task.Status != TaskStatus.Faulted)
      {
        string message = string.Concat(new object[4]
        {
          "Timeout for ",
          address,
          ":",
          port
        });
        EndpointNotFoundException notFoundException = new EndpointNotFoundException(message, new TimeoutException(message));
        // Closes the client only if this call set the exception. The TrySetCanceled inside Cancel
        // then has no effect, because the task has already faulted.
        if (tcs.TrySetException(notFoundException))
          TcpService.Cancel(tcs, tcpClient);
      }
    }

    private static void Cancel(TaskCompletionSource<bool> tcs, TcpClient tcpClient)
    {
      // Marks the task canceled before closing the client, so the EndConnect failure caused by the
      // close cannot fault the task first.
      tcs.TrySetCanceled();
      try
      {
        tcpClient.Close();
      }
      catch (Exception ex)
      {
        Log.Warn("Failed to close cancel tcp client {0}", ex.Message);
      }
    }
  }
}
