/*
 * Turns off automatic redirects and turns on pre-authentication for each request, and passes the
 * keep-alive configuration and source address to the base client.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Security;

namespace IxtaLin.Common.Net.Private
{
	[DesignerCategory( "Code" )]
	internal class PreAuthenticateWebClient : MultiInterfaceWebClient
	{
		public PreAuthenticateWebClient( IHttpKeepAliveConfiguration httpKeepAliveConfiguration, IPAddress sourceIpAddress )
			: base( httpKeepAliveConfiguration, sourceIpAddress )
		{
		}

		protected override WebRequest GetWebRequest( Uri address )
		{
			// The direct cast throws if the base returns a request that is not an HttpWebRequest.
			var request = (HttpWebRequest)base.GetWebRequest( address );
			// prevent 302 on wrong creds, such as when device is reset
			request.AllowAutoRedirect = false;
			request.PreAuthenticate = true;
			return request;
		}
	}
}
