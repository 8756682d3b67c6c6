/*
 * Reply data of the list operation, exposing the text overlays found under the JSON key
 * textOverlays, one item each.
 */
using Newtonsoft.Json;

using System.Collections.Generic;

namespace IxtaLin.DynamicOverlays.Responses
{
    public class Overlays
    {
        public Overlays(IEnumerable<TextOverlayListItem> textOverlays)
        {
            TextOverlays = textOverlays;
        }
        
        [JsonProperty("textOverlays")]
        public IEnumerable<TextOverlayListItem> TextOverlays { get; }
    }
}
