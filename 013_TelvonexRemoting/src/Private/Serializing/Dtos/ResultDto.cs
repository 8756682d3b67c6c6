/*
 * A base DTO carries only a ResultId, and a generic subclass adds a Result of type T. Each sets
 * its values in the constructor behind private setters.
 */
using Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling;

namespace Telvonex.Remoting.Private.Serializing.Dtos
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
            : base(id)
        {
            Result = result;
        }

        public T Result { get; private set; }


    }
}
