/*
 * Copies a connection context and adds the call id. ToString appends a space and the call id, so a
 * null CallId leaves only a trailing space.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Common
{
	internal class RequestContext : ConnectionContext
	{
		internal RequestContext(ConnectionContext context, CallId callId)
			: base(context)
		{
			CallId = callId;
		}

		internal CallId CallId { get; private set; }

		public override string ToString()
		{
			return base.ToString() + " " + CallId?.ToString();
		}
	}
}
