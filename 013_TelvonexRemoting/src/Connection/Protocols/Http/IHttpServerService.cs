/*
 * Accepts pipes on a service Uri, returning a Uri, until closed.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Connection.Protocols.Http
{
	internal interface IHttpServerService
	{
		Uri AcceptPipesOn(Uri serviceUri, ServiceOptions serviceOptions);
		void Close();
	}
}
