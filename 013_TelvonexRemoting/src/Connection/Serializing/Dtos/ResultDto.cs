/*
 * Identifies a result by its ResultId, and the generic subclass adds the typed result, so code
 * holding the base type can read the id without knowing T.
 */
using Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling;

namespace Telvonex.Remoting.Connection.Serializing.Dtos
{
    internal class ResultDto
    {
        public ResultDto(ResultId id)
        {
            Id = id;
        }

        public ResultId Id { get; private set; }
    }

    internal class ResultDto<T> : ResultDto
    {
        public ResultDto(ResultId id, T result)
            :base(id)
        {
            Result = result;
        }

        public T Result { get; private set; }
    }
}
