/*
 * Immutable Json.NET model of one pixel-based privacy mask: id, name, enabled flag, zoom low limit
 * and two point sequences, with AllPosition under "all_position" and Position under "position".
 * Unlike PrivacyMask, the zoom low limit here is a plain int, so it always has a value. Both
 * sequences are stored as passed.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.PrivacyMasks.Responses
{
    public class PixelBasedPrivacyMaskListItem
    {
        public PixelBasedPrivacyMaskListItem(int id, string name, bool enabled, int zoomLowLimit, IEnumerable<Position> allPosition, IEnumerable<Position> position)
        {
            Id = id;
            Name = name;
            Enabled = enabled;
            ZoomLowLimit = zoomLowLimit;
            AllPosition = allPosition;
            Position = position;
        }

        [JsonProperty("id")]
        public int Id { get; }

        [JsonProperty("name")]
        public string Name { get; }

        [JsonProperty("enabled")]
        public bool Enabled { get; }

        [JsonProperty("zoomlowlimit")]
        public int ZoomLowLimit { get; }

        [JsonProperty("all_position")]
        public IEnumerable<Position> AllPosition { get; }

        [JsonProperty("position")]
        public IEnumerable<Position> Position { get; }
    }
}
