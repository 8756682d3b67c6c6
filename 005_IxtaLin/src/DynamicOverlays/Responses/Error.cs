using Newtonsoft.Json;

using System;

namespace IxtaLin.DynamicOverlays.Responses
{
    /// <summary>
    /// Error payload, read through the constructor because both properties are get-only.
    /// </summary>
    internal class Error
    {
        public Error(Int32 code, String message)
        {
            Code = code;
            Message = message;
        }

        [JsonProperty("code")]
        public Int32 Code { get; }

        [JsonProperty("message")]
        public String Message { get; }
    }
}
