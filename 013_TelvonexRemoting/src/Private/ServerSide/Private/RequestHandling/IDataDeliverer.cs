/*
 * Declares an asynchronous contract that hands received data over together with its call context.
 */
namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling
{
	using Telvonex.Remoting.Common;
	using System.Threading.Tasks;

	internal interface IDataDeliverer
	{
		Task DeliverAsync(Data data, CallContext context);
	}
}
