/*
 * Sends one MethodCall to a RemoteUri and returns its typed result as a task. ClientProxy calls it
 * with T set to the resolved result type and blocks on the task for synchronous methods.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Serialization;
using System.Net.Http;
using System.Text.Json.Nodes;
using Telvonex.Core.Contracts;
using Telvonex.Remoting.Client.Private.ClientSideProxy;
using System.Threading;
using System.Threading.Tasks;
using System.ServiceModel;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Client.Private.Http
{
    internal interface IRemoteMethodCallService
    {
        Task<T> CallAsync<T>(MethodCall methodCall,
                             RemoteUri remoteUri,
                             CallContext context,
                             CancellationToken ct);
    }
}
