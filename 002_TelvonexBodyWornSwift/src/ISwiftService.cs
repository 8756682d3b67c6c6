/*
 * Declares the two async steps a Swift HTTP request goes through, authentication and dispatch,
 * each taking the HttpListenerContext and a cancellation token, and lists the container status
 * values.
 */
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.BodyWorn.Swift.SwiftCACore;
using Telvonex.BodyWorn.Swift.SwiftCore;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using Telvonex.BodyWorn.Swift.SwiftStreaming;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.BodyWorn.Swift
{
    public interface ISwiftService
    {
        Task AuthenticateRequestAsync(HttpListenerContext context, CancellationToken ct);
        Task DispatchRequestAsync(HttpListenerContext context, CancellationToken ct);
    }

    public enum SwiftContainerStatus
    {
        InProgress,
        TreeDone,
        StoreRecording,
        Null
    }
}
