/*
 * Distinct identifier type for cancellations, passing optional text to the base Id constructor.
 */
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation
{
    internal class CancellationId : Telvonex.Remoting.Common.Id
    {
        public CancellationId(string idText = null) : base(idText) { }
    }
}
