/*
 * Request body of setSequence: the sequence name plus its views in list order, under the name and
 * views fields.
 */
using IxtaLin.Decoder.Properties;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace IxtaLin.Decoder.Private
{
    internal class SetSequenceParams
    {
        public SetSequenceParams(string name, IReadOnlyList<DecoderView> views)
        {
            this.Name = name;
            this.Views = views;
        }
        
        [JsonProperty("name")]
        public string Name { get; }
        
        [JsonProperty("views")]
        public IReadOnlyList<DecoderView> Views { get; }
    }
}
