/*
 * Parsed V1 reply reduced to data and errors. A null error list becomes empty, so HasError is true
 * exactly when at least one error exists.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxtaLin.Decoder.Private
{
    internal class DecoderResultV1<T>
    {
        public DecoderResultV1(T data, IReadOnlyList<DecoderErrorV1> errors)
        {
            Data = data;
            Errors = errors ?? new DecoderErrorV1[0];
        }

        public T Data { get; }

        public IReadOnlyList<DecoderErrorV1> Errors { get; }        

        public bool HasError => Errors.Any();
    }
}
