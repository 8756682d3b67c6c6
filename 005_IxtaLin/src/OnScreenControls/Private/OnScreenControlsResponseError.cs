/*
 * Error part of an on-screen controls reply; its code is read as text, not as a number.
 */
using Newtonsoft.Json;

namespace IxtaLin.OnScreenControls.Private
{
    internal class OnScreenControlsResponseError
    {
        [JsonProperty(PropertyName = "code")]
        public string ErrorCode { get; set; }

        [JsonProperty(PropertyName = "message")]
        public string ErrorMessage { get; set; }
    }
}
