/*
 * Pairs a method call with the id of the request that carries it; both are fixed at construction.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common
{
	internal class MethodRequest
	{
		public MethodRequest(Id requestId, MethodCall methodCall)
		{
			RequestId = requestId;
			MethodCall = methodCall;
		}

		public Id RequestId { get; private set; }

		public MethodCall MethodCall { get; private set; }
	}
}
