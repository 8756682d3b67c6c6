/*
 * Performs a MethodCall in a CallContext and returns its typed result asynchronously.
 */
using Telvonex.Remoting.Common;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide
{
	internal interface IDispatcher
	{
		Task<T> CallAsync<T>(MethodCall methodCall, CallContext context);
	}
}
