/*
 * An identifier for connections that adds nothing to Id and passes its optional text to the base
 * constructor.
 */
using Telvonex.Core;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting.Private.Connections
{
    public class ConnectionId : Id
    {
        public ConnectionId(string idText = null) : base(idText)
        {

        }
    }
}
