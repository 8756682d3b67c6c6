/*
 * Handles incoming method requests and data requests asynchronously, each together with its
 * connection context.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Private.ServerSide.RequestHandling
{
    interface IRequestServer
    {
        Task HandleMethodRequestAsync(MethodRequest methodRequest, ConnectionContext context);
        Task HandleDataRequestAsync(DataRequest dataRequest, ConnectionContext context);
    }
}
