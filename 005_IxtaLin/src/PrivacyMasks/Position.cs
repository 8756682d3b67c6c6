/*
 * Immutable pixel coordinate pair, serialized by Json.NET under the lowercase keys "x" and "y".
 */
using Newtonsoft.Json;

namespace IxtaLin.PrivacyMasks 
{
    public class Position 
    {
        public Position(int x, int y)
        {
            X = x;
            Y = y;
        }

        [JsonProperty("x")]
        public int X { get; }

        [JsonProperty("y")]
        public int Y { get; }
    }
}
