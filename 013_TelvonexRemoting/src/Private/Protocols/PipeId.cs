/*
 * Pipe-specific Id type; the optional text, null by default, goes to the base constructor.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Protocols
{
    internal class PipeId : Id
    {
        public PipeId(string idText = null)
            : base(idText)
        {
        }
    }
}
