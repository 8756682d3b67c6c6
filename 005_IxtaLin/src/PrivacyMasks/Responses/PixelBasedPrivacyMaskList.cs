/*
 * Wraps a sequence of pixel-based mask items so that Json.NET writes it under the single "listpx"
 * key; the sequence is stored as passed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.PrivacyMasks.Responses
{
    public class PixelBasedPrivacyMaskList
    {
        public PixelBasedPrivacyMaskList(IEnumerable<PixelBasedPrivacyMaskListItem> privacyMasks)
        {
            this.PrivacyMasks = privacyMasks;
        }

        [JsonProperty("listpx")]
        public IEnumerable<PixelBasedPrivacyMaskListItem> PrivacyMasks { get; }
    }
}
