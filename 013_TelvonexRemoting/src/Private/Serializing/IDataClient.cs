/*
 * Sends Data to a remote URI through either SendAsync or PostAsync, and can send an exception as
 * an error. All three calls are asynchronous and take a cancellation token.
 */
using Telvonex.Remoting.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.Serializing 
{
    interface IDataClient
    {
        Task SendAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
        Task PostAsync(Data data, RemoteUri remoteUri, CancellationToken ct);
        Task SendErrorAsync(Exception e, RemoteUri remoteUri, CancellationToken ct);
    }
}
