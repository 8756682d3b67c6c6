/*
 * Delivers a Data item within a CallContext, asynchronously.
 */
using Telvonex.Remoting.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide.RequestHandling
{
	internal interface IDataDeliverer
	{
		Task DeliverAsync(Data data, CallContext context);
	}
}
