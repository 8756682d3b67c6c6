/*
 * Opens a server on a service Uri, returning a Uri, and closes it.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Connection.Protocols
{
	internal interface INetworkServer
	{
		Uri Open(Uri serviceUri, ServiceOptions serviceOptions);
		void Close();
	}
}
