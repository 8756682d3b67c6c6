/*
 * Request body of setMediaSources, sending the media sources to register under the mediaSources
 * field.
 */
using IxtaLin.Decoder.Properties;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.Decoder.Private
{
    internal class SetMediaSourcesParams
    {
        public SetMediaSourcesParams(IReadOnlyList<MediaSource> mediaSources)
        {
            this.MediaSources = mediaSources;
        }
        
        [JsonProperty("mediaSources")]
        public IReadOnlyList<MediaSource> MediaSources { get; }
    }
}
