/*
 * Holds a remote call's target address and cancellation token, with one shared slot per thread for
 * the current call.
 */
using System;
using System.Threading;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
	internal class ClientCallContext
	{
		[ThreadStatic]
		private static ClientCallContext? current;

		internal static ClientCallContext? Current { get =>current; set => current = value; }

		public ClientCallContext(RemoteUri remoteUri, CancellationToken ct)
		{
			// A null address becomes RemoteUri.None.
			RemoteUri = remoteUri ?? RemoteUri.None;
			CT = ct;
		}

		public RemoteUri RemoteUri { get; private set; }

		public CancellationToken CT { get; private set; }
	}
}
