/*
 * Identifier type naming one cancellation token that is exchanged between connected endpoints.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation
{
    internal class CancellationId : Id
    {
        public CancellationId(string idText = null) : base(idText)
        {
        }
    }
}
