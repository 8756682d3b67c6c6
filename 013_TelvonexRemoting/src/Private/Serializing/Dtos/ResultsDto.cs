using Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling;
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    /// <summary>
    /// Contains the results for a specific client.
    /// </summary>
    /// <typeparam name="T">The type of the result enumeration.</typeparam>
    internal class ResultsDto<T>
    {
        /// <summary>
        /// Pairs a result id with the client it belongs to; both are stored as given, unchecked.
        /// </summary>
        public ResultsDto(ResultId id, Id clientId)
        {
            Id = id;
            ClientId = clientId;
        }

        public ResultId Id { get; private set; }
        public Id ClientId { get; private set; }
    }
}
