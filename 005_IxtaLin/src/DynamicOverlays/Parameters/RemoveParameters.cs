/*
 * Payload of the remove operation; serializes the overlay id under the JSON key identity.
 */
using Newtonsoft.Json;

using System;

namespace IxtaLin.DynamicOverlays.Parameters
{
    internal class RemoveParameters
    {
        public RemoveParameters(Int32 id)
        {
            Id = id;
        }

        [JsonProperty("identity")]
        public Int32 Id { get; }
    }
}
