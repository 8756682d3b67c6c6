namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.BodyWorn.Swift.SwiftCACore;

    /// <summary>
    /// Interface for swift http streaming request listener.
    /// </summary>
    public interface ISwiftHttpStreamingRequestListener : IDisposable
    {
        /// <summary>
        /// Start listening for requests.
        /// </summary>
        void Start();
    }

    /// <summary>
    /// Interface for swift http streaming request listener provider.
    /// </summary>
    public interface ISwiftHttpStreamingRequestListenerProvider
    {
        /// <summary>
        /// Provides http streaming request listener.
        /// </summary>
        /// <param name="urlPrefix">
        /// The url prefix.
        /// </param>
        /// <param name="authenticationSchemes">
        /// The authentication schemes.
        /// </param>
        /// <param name="streamingGetAction">
        /// The streaming get action.
        /// </param>
        /// <param name="streamingPostAction">
        /// The streaming post action.
        /// </param>
        /// <param name="streamingPutAction">
        /// The streaming put action.
        /// </param>
        /// <param name="serverStartupStatusSenderService">
        /// The server startup status sender service.
        /// </param>
        /// <returns>
        /// Swift http streaming request listener.
        /// </returns>
        ISwiftHttpStreamingRequestListener ProvideHttpStreamingRequestListener(
            Uri urlPrefix,
            AuthenticationSchemes authenticationSchemes,
            Func<HttpListenerContext, CancellationToken, Task> streamingGetAction,
            Func<HttpListenerContext, CancellationToken, Task> streamingPostAction,
            Func<HttpListenerContext, CancellationToken, Task> streamingPutAction,
            ISwiftServerStartupStatusSenderService serverStartupStatusSenderService);
    }
}
