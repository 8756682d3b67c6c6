/*
 * Wraps a single CancellationId, which is set in the constructor and read-only to outside code
 * afterward.
 */
using Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.Cancellation;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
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
