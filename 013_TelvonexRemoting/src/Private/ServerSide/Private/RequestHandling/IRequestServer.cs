/*
 * Declares a server-side handler for two kinds of incoming request, method requests and data
 * requests, each processed asynchronously with its call context.
 */
namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling
{
	using Telvonex.Remoting.Private.Common;
	using System.Threading.Tasks;
	using Telvonex.Remoting.Common;

	internal interface IRequestServer
	{
		Task HandleMethodRequestAsync(MethodRequest methodRequest, CallContext context);

		Task HandleDataRequestAsync(DataRequest dataRequest, CallContext context);
	}
}
