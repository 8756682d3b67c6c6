/*
 * Default header receiver that ignores every set of HTTP headers it is given.
 */
using Telvonex.Remoting.Plugins;
using System.Collections.Specialized;

namespace Telvonex.Remoting.Connection.ServerSide
{
    class DefaultHttpHeaderReceiver : IHttpHeaderReceiver
    {
        public void ReceiveHeaders(NameValueCollection headers)
        {

        }
    }
}
