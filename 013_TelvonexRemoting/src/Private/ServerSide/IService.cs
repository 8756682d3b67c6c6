/*
 * Declares a callable service that reports its type and runs a method call asynchronously with a
 * call context.
 */
namespace Telvonex.Remoting.Private.ServerSide {
	using Telvonex.Remoting.Common;
	using System;
	using System.Threading.Tasks;

	internal interface IService {
		Type ServiceType { get; }

		Task<T> CallAsync<T>(MethodCall methodCall, CallContext context);
	}
}
