/*
 * Wraps a single CancellationId, set by the constructor and read-only outside the class.
 */
using Telvonex.Remoting.Private.Serializing.Private.TypeConverters.Cancellation;

namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    internal class IsCancelledDto
    {
        public IsCancelledDto(CancellationId id)
        {
            Id = id;
        }

        public CancellationId Id { get; private set; }
    }
}
