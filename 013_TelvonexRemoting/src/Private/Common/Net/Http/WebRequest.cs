/*
 * Carries one received HTTP request from WebServer to a request receiver: the address, the method,
 * the caller identity, the fully read body, the remote endpoint, the service options and the
 * response to write to. ResponseStream wraps the response's output stream once, at construction,
 * so every user of this object shares the same AsyncStream.
 */
using System.Net;
using System.Security.Principal;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Net;


namespace Telvonex.Remoting.Private.Common.Net.Http
{
	class WebRequest
	{
		public WebRequest(System.Uri uri,
			string method,
			IIdentity identity,
			byte[] requestData,
			HttpListenerResponse response,
			IPEndPoint remoteEndPoint,
			ServiceOptions serviceOptions)
		{
			Uri = uri;
			Method = method;
			Identity = identity;
			RequestData = requestData;
			Response = response;
			RemoteEndPoint = remoteEndPoint;
			ServiceOptions = serviceOptions;
			ResponseStream = new AsyncStream(response.OutputStream);
		}

		public System.Uri Uri { get; private set; }
		public string Method { get; private set; }
		public IIdentity Identity { get; private set; }
		public byte[] RequestData { get; private set; }
		public HttpListenerResponse Response { get; private set; }
		public IPEndPoint RemoteEndPoint { get; private set; }
		public ServiceOptions ServiceOptions { get; private set; }
		public AsyncStream ResponseStream { get; private set; }

		public override string ToString()
		{
			// Reads as the request address, then the caller's endpoint and the method, for use in
			// log lines.
			return Format.Text("{0} <- {1}, {2}", Uri, RemoteEndPoint, Method);
		}
	}

}
