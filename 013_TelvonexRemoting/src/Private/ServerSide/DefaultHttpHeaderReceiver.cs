/*
 * Implements IHttpHeaderReceiver with an empty ReceiveHeaders, discarding any header collection it
 * is handed.
 */
using Telvonex.Remoting.Plugins;
using System.Collections.Specialized;

using System.Runtime.CompilerServices;
namespace Telvonex.Remoting.Private.ServerSide
{
    internal class DefaultHttpHeaderReceiver: IHttpHeaderReceiver
    {
        public void ReceiveHeaders(NameValueCollection headers)
        {
        }
    }
}
