using Newtonsoft.Json;

namespace IxtaLin.Addon.Private
{
    // The naming is due to the contract.
    // This could be made into a generic class when used in any other contracts.
    internal class AddonErrorInfo
    {
        /// <summary>
        /// Values are only set here, so an error object stays unchanged after deserialization.
        /// </summary>
        public AddonErrorInfo(string code, string message)
        {
            Code = code;
            Message = message;
        }

        [JsonProperty(PropertyName = "code")]
        public string Code { get; }

        [JsonProperty(PropertyName = "message")]
        public string Message { get; }
    }
}
