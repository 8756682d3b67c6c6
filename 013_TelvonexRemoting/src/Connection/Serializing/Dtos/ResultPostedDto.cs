/*
 * Carries only the ResultId of a posted result, which is set once in the constructor.
 */
using Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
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
