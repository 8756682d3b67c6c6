/*
 * Immutable pane rectangle given by four edge coordinates and written to JSON under lowercase
 * keys. The constructor takes the edges in left, top, right, bottom order, so positional calls
 * must follow that order.
 */
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Properties
{
#pragma warning disable CA1720 // Typename in member.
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
#pragma warning restore CA1720 // Typename in member.
}
