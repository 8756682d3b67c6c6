/*
 * Performs a MethodCall on an instance obtained from the supplied provider delegate, returning a
 * typed Task.
 */
using Telvonex.Remoting.Common;
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide
{
	internal interface IServiceProxy
	{
		Task<T> CallAsync<T>(MethodCall methodCall, CallContext context, Func<object> instanceProvider);
	}
}
