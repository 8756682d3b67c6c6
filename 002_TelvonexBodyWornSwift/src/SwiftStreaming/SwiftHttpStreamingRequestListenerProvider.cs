/*
 * Factory that returns a new SwiftHttpStreamingRequestListener built from exactly the arguments
 * given, one per call. It keeps no reference to what it creates, so the caller owns each listener:
 * it must call Start to begin accepting and Dispose to stop it. Null handlers are passed through
 * unchanged and make the listener answer that method with 400.
 */
namespace Telvonex.BodyWorn.Swift.SwiftStreaming
{
    using System;
    using System.Net;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.BodyWorn.Swift.SwiftCACore;

    /// <inheritdoc />
    /// <summary>
    /// Provides a instance of <see cref="T:SwiftHttpStreamingRequestListener" />.
    /// </summary>
    /// <seealso cref="T:ISwiftHttpStreamingRequestListenerProvider" />
    public class SwiftHttpStreamingRequestListenerProvider : ISwiftHttpStreamingRequestListenerProvider
    {
        /// <inheritdoc />
        public ISwiftHttpStreamingRequestListener ProvideHttpStreamingRequestListener(Uri urlPrefix, AuthenticationSchemes authenticationSchemes, Func<HttpListenerContext, CancellationToken, Task> streamingGetAction, Func<HttpListenerContext, CancellationToken, Task> streamingPostAction, Func<HttpListenerContext, CancellationToken, Task> streamingPutAction, ISwiftServerStartupStatusSenderService serverStartupStatusSenderService)
        {
            return new SwiftHttpStreamingRequestListener(urlPrefix, authenticationSchemes, streamingGetAction, streamingPostAction, streamingPutAction, serverStartupStatusSenderService);
        }
    }
}
