/*
 * Request body for startVisualConfirmation, serialized by Json.NET with the keys profile and
 * transform. Vmd4Client builds it only with a nine-element transform array.
 */
using Newtonsoft.Json;

namespace IxtaLin.Vmd.Private.Parameters
{
    internal class StartVisualConfirmationParameters
    {
        public StartVisualConfirmationParameters(int profileIndex, int[] transformationMatrix)
        {
            ProfileIndex = profileIndex;
            TransformationMatrix = transformationMatrix;
        }

        [JsonProperty("profile")] public int ProfileIndex { get; }
        [JsonProperty("transform")] public int[] TransformationMatrix { get; }
    }
}
