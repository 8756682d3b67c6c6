/*
 * Request body of deleteSequence, sending the single sequence id as id.
 */
using Newtonsoft.Json;
#nullable enable

namespace IxtaLin.Decoder.Private
{
    internal class DeleteSequenceParams
    {
        public DeleteSequenceParams(long id)
        {
            Id = id;
        }
        
        [JsonProperty("id")]
        public long Id { get; }
    }
}
