/*
 * Holds the settings for going through a web proxy: its address, a top-level domain name and a
 * fallback web proxy. The constructor checks the first two once, and the properties are not
 * changed after that.
 */
namespace Telvonex.RemoteAccess.Proxy
{
    using System;
    using System.Net;
    using Telvonex.Core.Contracts;

    public class RemoteAccessWebProxyParameters
    {
        /// <summary>
        /// Only proxyAddress and topLevelDomainName are checked; defaultWebProxy may be null.
        /// </summary>
        public RemoteAccessWebProxyParameters(Uri proxyAddress, string topLevelDomainName, IWebProxy defaultWebProxy)
        {
            Parameter.RequiresNotNull(proxyAddress, nameof(proxyAddress));
            Parameter.RequiresNotNullOrWhiteSpace(topLevelDomainName, nameof(topLevelDomainName));

            this.ProxyAddress = proxyAddress;
            this.TopLevelDomainName = topLevelDomainName;
            this.DefaultWebProxy = defaultWebProxy;
        }

        public Uri ProxyAddress { get; private set; }

        public string TopLevelDomainName { get; private set; }

        public IWebProxy DefaultWebProxy { get; private set; }
    }
}
