/*
 * Declares a callback that accepts a collection of HTTP headers.
 */
using System.Collections.Specialized;

namespace Telvonex.Remoting.Plugins
{
	public interface IHttpHeaderReceiver
	{
		void ReceiveHeaders(NameValueCollection headers);
	}
}
