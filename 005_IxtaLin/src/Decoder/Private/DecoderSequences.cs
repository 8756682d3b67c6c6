/*
 * Reply shape of listSequences; DecoderClient replaces a missing sequences list with an empty
 * array.
 */
using IxtaLin.Decoder.Properties;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.Decoder.Private
{
    internal class DecoderSequences
    {
        public DecoderSequences(IReadOnlyList<DecoderSequence> sequences)
        {
            Sequences = sequences;
        }
        
        [JsonProperty("sequences")]
        public IReadOnlyList<DecoderSequence> Sequences { get; }
    }
}
