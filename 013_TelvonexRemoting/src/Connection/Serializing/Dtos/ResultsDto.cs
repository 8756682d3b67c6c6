/*
 * Pairs a ResultId with the Id of a client, and both are fixed at construction. Each closed
 * generic form of this class is a distinct type.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class ResultsDto<T>
    {
        public ResultsDto(ResultId id, Id clientId)
        {
            Id = id;
            ClientId = clientId;
        }

        public ResultId Id { get; private set; }
        public Id ClientId { get; private set; }
    }
}
