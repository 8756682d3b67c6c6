/*
 * One text overlay as returned by the list operation, each value read from its JSON key; the
 * background color arrives as textBGColor.
 */
using Newtonsoft.Json;

using System;

namespace IxtaLin.DynamicOverlays.Responses
{
    public class TextOverlayListItem
    {
        public TextOverlayListItem(
            Int32 camera, Int32 fontSize, Int32 id, Object position, String text, String textColor, String textBackgroundColor)
        {
            Camera = camera;
            FontSize = fontSize;
            Id = id;

            // Position is taken as Object so any JSON shape deserializes; only a string value is
            // kept, and anything else leaves Position null.
            if (position is String positionString)
            {
                Position = positionString;
            }

            Text = text;
            TextColor = textColor;
            TextBackgroundColor = textBackgroundColor;
        }

        [JsonProperty("camera")]
        public Int32 Camera { get; }

        [JsonProperty("fontSize")]
        public Int32 FontSize { get;}

        [JsonProperty("identity")]
        public Int32 Id { get; }

        [JsonProperty("position")]
        public String Position { get; }

        [JsonProperty("text")]
        public String Text { get; }

        [JsonProperty("textColor")]
        public String TextColor { get; }

        [JsonProperty("textBGColor")]
        public String TextBackgroundColor { get; }
    }
}
