/*
 * Starts a local listener and installs a process-wide default web proxy that routes one domain
 * suffix to it. The listener starts first, because its port is needed for the proxy URI. The
 * previous WebRequest.DefaultWebProxy is captured in the parameters so other hosts can still use
 * it. A second call therefore wraps the proxy installed by the first.
 */
namespace Telvonex.RemoteAccess.Proxy.Private
{
  using System;
  using System.Threading;

  using Telvonex.Core.Logging;

  /// <inheritdoc />
  internal class RemoteAccessProxyService : IRemoteAccessProxyService
  {
    private const string LocalHost = "http://127.0.0.1:";

    private readonly IListenerServer listenerServer;

    private readonly Func<RemoteAccessWebProxyParameters, IRemoteAccessWebProxy> remoteWebProxyProvider;

    /// <summary>
    /// Initializes a new instance of the <see cref="RemoteAccessProxyService"/> class.
    /// </summary>
    /// <param name="listenerServer">The listener server.</param>
    /// <param name="remoteWebProxyProvider">The remote web proxy provider.</param>
    public RemoteAccessProxyService(
      IListenerServer listenerServer,
      Func<RemoteAccessWebProxyParameters, IRemoteAccessWebProxy> remoteWebProxyProvider)
    {
      this.listenerServer = listenerServer;
      this.remoteWebProxyProvider = remoteWebProxyProvider;
    }

    /// <inheritdoc />
    public int EnableProxy(string topLevelDomainName, CancellationToken ct)
    {
      // Port 0 and a null command are passed, so the listener chooses the port and reads commands
      // from the client's headers.
      return this.EnableProxy(0, topLevelDomainName, null, ct);
    }

    /// <inheritdoc />
    public int EnableProxy(int port, string topLevelDomainName, string command, CancellationToken ct)
    {
      var proxyPort = this.listenerServer.StartListener(port, command, ct);
      Log.Debug($"Started proxy on {proxyPort}, command: {command}");

      var proxyParameters = new RemoteAccessWebProxyParameters(
        new Uri(LocalHost + proxyPort.ToString()),
        topLevelDomainName,
        System.Net.WebRequest.DefaultWebProxy);

      // Replacing the static default affects every later WebRequest in the process that uses the
      // default proxy.
      System.Net.WebRequest.DefaultWebProxy = this.remoteWebProxyProvider.Invoke(proxyParameters);
      return proxyPort;
    }
  }
}
