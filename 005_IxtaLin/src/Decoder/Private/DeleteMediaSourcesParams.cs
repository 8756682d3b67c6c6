/*
 * Request body of deleteMediaSources, carrying the ids to remove under the ids field.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
#nullable enable

namespace IxtaLin.Decoder.Private
{
    internal class DeleteMediaSourcesParams
    {
        public DeleteMediaSourcesParams(IReadOnlyList<long> ids)
        {
            Ids = ids;
        }
        
        [JsonProperty("ids")]
        public IReadOnlyList<long> Ids { get; }
    }
}
