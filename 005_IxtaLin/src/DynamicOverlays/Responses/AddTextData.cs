/*
 * Reply data of addText, read from JSON keys camera and identity; AddTextAsync returns Id as the
 * new overlay's identity.
 */
using Newtonsoft.Json;

using System;

namespace IxtaLin.DynamicOverlays.Responses
{
    internal class AddTextData
    {
        public AddTextData(Int32 camera, Int32 id)
        {
            Camera = camera;
            Id = id;
        }

        [JsonProperty("camera")]
        public Int32 Camera { get; }

        [JsonProperty("identity")]
        public Int32 Id { get; }
    }
}
