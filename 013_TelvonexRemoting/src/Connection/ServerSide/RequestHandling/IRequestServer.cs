/*
 * Handles incoming method requests and data requests, each with the ConnectionContext it arrived
 * on.
 */
using Telvonex.Remoting.Connection.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide.RequestHandling
{
	internal interface IRequestServer
	{
		Task HandleMethodRequestAsync(MethodRequest methodRequest, ConnectionContext context);
		Task HandleDataRequestAsync(DataRequest dataRequest, ConnectionContext context);
	}
}
