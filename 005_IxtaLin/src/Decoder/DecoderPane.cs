/*
 * Immutable rectangle given by four double edge values, serialized as left, top, right and bottom;
 * the constructor checks no ordering or range between them.
 */
using Newtonsoft.Json;

namespace IxtaLin.Decoder
{
    public class DecoderPane
    {
        public DecoderPane(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        [JsonProperty("left")]
        public double Left { get; }

        [JsonProperty("top")]
        public double Top { get; }

        [JsonProperty("right")]
        public double Right { get; }

        [JsonProperty("bottom")]
        public double Bottom { get; }
    }
}
