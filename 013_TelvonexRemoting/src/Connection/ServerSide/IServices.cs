/*
 * Registry of services published by Uri: it publishes types with instance factories as plain
 * services or dispatchers, calls them locally or through a ConnectionContext, and removes one or
 * all of them.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using System;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.ServerSide
{
	internal interface IServices
	{
		void Publish(Uri serviceUri, Type type, Func<object> instanceProvider);
		void PublishDispatcher(Uri serviceUri, Type type, Func<object> instanceProvider);
		Task<T> CallLocalAsync<T>(MethodCall methodCall, CallContext context);
		object Call(MethodCall methodCall, ConnectionContext context);
		void RemoveAll();
		void Remove(Uri uri);
	}
}
