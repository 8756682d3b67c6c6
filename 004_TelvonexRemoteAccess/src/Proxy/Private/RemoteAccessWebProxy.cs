/*
 * Decides per destination whether to use the local listener or fall back to the proxy that was the
 * default before. The match is a case-insensitive plain-string suffix test. So with suffix
 * "remote", both "cam.remote" and "xremote" go to the local listener.
 */
namespace Telvonex.RemoteAccess.Proxy.Private
{
  using System;
  using System.Net;

  using Telvonex.Core.Contracts;

  /// <inheritdoc />
  internal class RemoteAccessWebProxy : IRemoteAccessWebProxy, IWebProxy
  {
    private readonly IWebProxy defaultWebProxy;

    private readonly Uri proxyAddress;

    private readonly string topLevelDomainName;

    /// <summary>
    /// Initializes a new instance of the <see cref="RemoteAccessWebProxy"/> class.
    /// </summary>
    /// <param name="remoteAccessWebProxyParameters">The remote access web proxy parameters.</param>
    public RemoteAccessWebProxy(RemoteAccessWebProxyParameters remoteAccessWebProxyParameters)
    {
      Parameter.RequiresNotNull(remoteAccessWebProxyParameters, nameof(remoteAccessWebProxyParameters));

      this.defaultWebProxy = remoteAccessWebProxyParameters.DefaultWebProxy;
      this.proxyAddress = remoteAccessWebProxyParameters.ProxyAddress;
      this.topLevelDomainName = remoteAccessWebProxyParameters.TopLevelDomainName;
    }

    /// <inheritdoc />
    public ICredentials Credentials { get; set; }

    /// <inheritdoc />
    public Uri GetProxy(Uri destination)
    {
      // Matching hosts always go to the local proxy address.
      if (destination.Host.EndsWith(this.topLevelDomainName, StringComparison.OrdinalIgnoreCase))
      {
        return this.proxyAddress;
      }

      return this.defaultWebProxy.GetProxy(destination);
    }

    /// <inheritdoc />
    public bool IsBypassed(Uri host)
    {
      // Matching hosts are never bypassed, so they always reach the local listener.
      if (host.Host.EndsWith(this.topLevelDomainName, StringComparison.OrdinalIgnoreCase))
      {
        return false;
      }

      // Without a previous default proxy, every other host is bypassed and connects directly.
      return this.defaultWebProxy == null || this.defaultWebProxy.IsBypassed(host);
    }
  }
}
