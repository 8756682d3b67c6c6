/*
 * Accepts pipes on a service Uri, returning a Uri, until closed; unlike the HTTP server, it takes
 * no ServiceOptions.
 */
using System;

namespace Telvonex.Remoting.Connection.Protocols.Tcp
{
	internal interface ITcpServerService
	{
		Uri AcceptPipesOn(Uri serviceUri);
		void Close();
	}
}
