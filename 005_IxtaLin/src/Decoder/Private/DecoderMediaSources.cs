/*
 * Reply shape of getMediaSources: the list sits under mediaSources, and DecoderClient replaces it
 * with an empty array when it is missing.
 */
using IxtaLin.Decoder.Properties;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.Decoder.Private
{
    internal class DecoderMediaSources
    {
        public DecoderMediaSources(IReadOnlyList<MediaSource> mediaSources)
        {
            this.MediaSources = mediaSources;
        }
        
        [JsonProperty("mediaSources")]
        public IReadOnlyList<MediaSource> MediaSources { get; }
    }
}
