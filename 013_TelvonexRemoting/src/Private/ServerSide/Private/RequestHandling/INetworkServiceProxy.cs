/*
 * Declares a synchronous invoker that executes a method call with its context and returns an
 * object.
 */
namespace Telvonex.Remoting.Private.ServerSide.Private.RequestHandling {
	using Telvonex.Remoting.Common;
	using System;

	internal interface INetworkServiceProxy {
		Object Call(MethodCall methodCall, CallContext context);
	}
}
