/*
 * Holds only the ResultId of a posted result, set by the constructor.
 */
using Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling;

namespace Telvonex.Remoting.Private.Serializing.Dtos
{
    internal class ResultPostedDto
    {
        public ResultPostedDto(ResultId id)
        {
            Id = id;
        }

        public ResultId Id { get; private set; }
    }
}
