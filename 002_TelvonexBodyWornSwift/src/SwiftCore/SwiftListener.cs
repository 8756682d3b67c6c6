/*
 * Runs the body-worn HTTP endpoints. Start creates the request service, reads the binding
 * configuration from the callback handler, and builds four listeners: an authentication path and
 * the main API path, each on a public and a local address and port. It then starts every one of
 * them. Authentication listeners handle only GET, while API listeners send GET, POST and PUT to
 * the same dispatch method. Stop is the same as Dispose, which disposes the listeners that were
 * created; after that the object cannot be started again.
 */
using System;
using System.Collections.Generic;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using System.Net;
using Telvonex.BodyWorn.Swift.SwiftStreaming;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.BodyWorn.Swift.SwiftCACore;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    [SingleInstance]
    public class SwiftListener : IDisposable
    {
        private readonly ISwiftCallBackHandler swiftCallBackHandler;
        private readonly ISwiftServerStartupStatusSenderService serverStartupStatusSenderService;
        private readonly ISwiftHttpStreamingRequestListenerProvider httpStreamingRequestListenerProvider;
        private bool isDisposed;
        /// <summary>
        /// These three fields are assigned in Start. The handler lambdas read bodyWornService only
        /// when a request arrives.
        /// </summary>
        private SwiftService bodyWornService;
        private ISwiftServerBindingConfiguration serverConfiguration;
        /// <summary>
        /// This stays null until Start runs, and DisposeManagedResources checks for that.
        /// </summary>
        private IReadOnlyList<ISwiftHttpStreamingRequestListener> httpStreamingRequestListeners;

        public SwiftListener(ISwiftCallBackHandler swiftCallBackHandler, ISwiftServerStartupStatusSenderService serverStartupStatusSenderService, ISwiftHttpStreamingRequestListenerProvider httpStreamingRequestListenerProvider)
        {
            this.swiftCallBackHandler = swiftCallBackHandler;
            this.serverStartupStatusSenderService = serverStartupStatusSenderService;
            this.httpStreamingRequestListenerProvider = httpStreamingRequestListenerProvider;
        }

        public void Start()
        {
            ThrowIfDisposed();

            // The configuration must be read before CreateSwiftRequestsListeners, because
            // GetSecurePortListeners uses its addresses and ports.
            bodyWornService = new SwiftService(swiftCallBackHandler);
            serverConfiguration = swiftCallBackHandler.GetListenerHttpConfiguration();
            httpStreamingRequestListeners = CreateSwiftRequestsListeners();

            foreach (var listener in httpStreamingRequestListeners)
            {
                // The list is already stored in the field, so if one listener throws on Start,
                // Dispose still disposes all of them.
                listener.Start();
            }

            Log.Info("HTTP media streaming server started.");
        }

        public void Stop()
        {
            // Stopping is final: any later Start throws ObjectDisposedException.
            Dispose();
        }

        #region Interface IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            // Repeated calls do nothing. The flag is set even when disposing is false, in which
            // case no listener is released.
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                Log.Debug("Disposing");
                DisposeManagedResources();
            }

            isDisposed = true;
        }

        private List<ISwiftHttpStreamingRequestListener> CreateSwiftRequestsListeners()
        {
            var swiftListeners = new List<ISwiftHttpStreamingRequestListener>();
            swiftListeners.AddRange(CreateSwiftAuthenticationListeners());
            swiftListeners.AddRange(CreateSwiftHttpsListeners());
            return swiftListeners;
        }

        private ISwiftHttpStreamingRequestListener[] CreateSwiftAuthenticationListeners()
        {
            // Only GET is wired for the authentication path. The null POST and PUT actions are
            // passed to the provider unchanged.
            return GetSecurePortListeners(
                swiftGetAction: (context, token) => bodyWornService.AuthenticateRequestAsync(context, token),
                swiftPostAction: null,
                swiftPutAction: null,
                subPath: "ralnono/bodyworn/auth/v1.0/");
        }

        private ISwiftHttpStreamingRequestListener[] CreateSwiftHttpsListeners()
        {
            return GetSecurePortListeners(
                swiftGetAction: (context, token) => bodyWornService.DispatchRequestAsync(context, token),
                swiftPostAction: (context, token) => bodyWornService.DispatchRequestAsync(context, token),
                swiftPutAction: (context, token) => bodyWornService.DispatchRequestAsync(context, token),
                subPath: "ralnono/bodyworn/v1.0/");
        }

        private ISwiftHttpStreamingRequestListener[] GetSecurePortListeners(
            Func<HttpListenerContext, CancellationToken, Task> swiftGetAction,
            Func<HttpListenerContext, CancellationToken, Task> swiftPostAction,
            Func<HttpListenerContext, CancellationToken, Task> swiftPutAction,
            string subPath)
        {
            var httpsListener = new UriBuilder(Uri.UriSchemeHttp, serverConfiguration.PublicIPAddress, serverConfiguration.PublicHttpsPort, subPath);
            var httpsSwiftListener = httpStreamingRequestListenerProvider.ProvideHttpStreamingRequestListener(httpsListener.Uri, AuthenticationSchemes.Anonymous, swiftGetAction, swiftPostAction, swiftPutAction, serverStartupStatusSenderService);

            var httpListener = new UriBuilder(Uri.UriSchemeHttp, serverConfiguration.LocalIPAddress, serverConfiguration.LocalHttpPort, subPath);
            var httpSwiftListener = httpStreamingRequestListenerProvider.ProvideHttpStreamingRequestListener(httpListener.Uri, AuthenticationSchemes.Anonymous, swiftGetAction, swiftPostAction, swiftPutAction, serverStartupStatusSenderService);

            return new[]
            {
                httpsSwiftListener,
                httpSwiftListener
            };
        }

        private void DisposeManagedResources()
        {
            // There is nothing to release when Start never ran.
            if (httpStreamingRequestListeners == null)
            {
                return;
            }

            foreach (var listener in httpStreamingRequestListeners)
            {
                listener.Dispose();
            }
        }

        private void ThrowIfDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().FullName);
            }
        }
    }
}
