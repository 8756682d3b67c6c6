/*
 * Request payload for the addText operation. The constructor keeps camera, text and font size as
 * given and converts the optional position and colors from enums to the lower-camel-case strings
 * the JSON carries. Every optional field left null is omitted from the serialized JSON, so only
 * supplied settings are sent.
 */
using Telvonex.Core.Contracts;

using Newtonsoft.Json;

using System;

namespace IxtaLin.DynamicOverlays.Parameters
{
    public class TextParameters
    {
        public TextParameters(Int32 camera, String text,
            Int32? fontSize = null,
            TextPosition? position = null,
            Color? textColor = null,
            Color? textBackgroundColor = null)
        {
            Camera = camera;
            Text = text;
            FontSize = fontSize;

            // Conversion happens once in the constructor, so an unknown enum value throws here
            // rather than during serialization.
            Position = position.HasValue ? Convert(position.Value) : null;
            TextColor = textColor.HasValue ? Convert(textColor.Value) : null;
            TextBackgroundColor = textBackgroundColor.HasValue ? Convert(textBackgroundColor.Value) : null;
        }

        [JsonProperty("camera")]
        public Int32 Camera { get; }
        
        [JsonProperty("text")]
        public String Text { get; }

        [JsonProperty("fontSize", NullValueHandling = NullValueHandling.Ignore)]
        public Int32? FontSize { get; }

        [JsonProperty("position", NullValueHandling = NullValueHandling.Ignore)]
        public String Position { get; }

        [JsonProperty("textColor", NullValueHandling = NullValueHandling.Ignore)]
        public String TextColor { get; }

        /// <summary>
        /// The background color goes out under the shorter key textBGColor.
        /// </summary>
        [JsonProperty("textBGColor", NullValueHandling = NullValueHandling.Ignore)]
        public String TextBackgroundColor { get; }

        private static String Convert(TextPosition position)
        {
            switch (position)
            {
                // Each case maps to the enum name with a lower-case first letter, e.g. TopRight
                // gives topRight.
                case TextPosition.TopLeft: return "topLeft";
                case TextPosition.BottomLeft: return "bottomLeft";
                case TextPosition.TopRight: return "topRight";
                case TextPosition.BottomRight: return "bottomRight";
                case TextPosition.Custom: return "custom";
                default: throw Asserter.FailException("Unknown text position: {0}", position);
            }
        }

        private static String Convert(Color color)
        {
            switch (color)
            {
                case Color.Black: return "black";
                case Color.White: return "white";
                case Color.Red: return "red";
                case Color.Transparent: return "transparent";
                case Color.SemiTransparent: return "semiTransparent";
                // Values outside the five listed colors, such as an undefined cast integer, throw
                // through Asserter.FailException.
                default: throw Asserter.FailException("Unknown color: {0}", color);
            }
        }
    }
}
