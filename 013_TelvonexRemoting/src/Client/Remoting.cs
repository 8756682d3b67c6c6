/*
 * Declares the public client contracts: resolving interface proxies and running calls against a
 * given RemoteUri, supplying HttpClients and preparing requests per address, a certificate check
 * delegate, and an exception whitelist.
 */
using Telvonex.Core;
using Telvonex.Core.DependencyInjection;
using Telvonex.Remoting.Client.Private.ClientSideProxy;
using Telvonex.Remoting.Client.Private.Http;
using Telvonex.Remoting.Common;
using JetBrains.Annotations;
using System;
using System.Net.Http;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Threading;

namespace Telvonex.Remoting.Client
{
    public interface IRemotingClient
    {
        TInterface Resolve<TInterface>() where TInterface : class;
        object Resolve(Type interfaceType);
        T Call<T>(Func<T> remoteCall, RemoteUri remoteUri, CancellationToken ct);
    }

    public interface IHttpClientProvider
    {
        HttpClient GetClientForAddress(RemoteUri uri);
        void PrepareRequest(Uri remoteUri, HttpRequestMessage request);
    }

    public delegate bool CustomCertificateValidator(
        X509Certificate certificate,
        System.Net.Security.SslPolicyErrors errors,
        X509Chain certificateChain,
        System.Net.DnsEndPoint endPoint
    );

    public interface IClientExceptionWhitelist
    {
        /// <summary>
        /// Registers a factory that builds an exception of type T from a string.
        /// </summary>
        void AddWhitelistedException<T>(Func<string, T> exceptionFunc) where T : Exception;

        bool IsExceptionWhitelisted(Type exceptionType);

        /// <summary>
        /// Marked CanBeNull, so callers must handle a null result.
        /// </summary>
        [CanBeNull]
        Exception GetExceptionOrNull(string exceptionType, string exceptionMessage);
    }
}
