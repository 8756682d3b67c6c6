/*
 * Holds the configurationId value from a JSON response. Json.NET fills it through the single
 * constructor, whose parameter name matches the key. The public setter allows the value to change
 * later.
 */
using Newtonsoft.Json;
using System;

namespace IxtaLin.Decoder.PropertiesV1
{
#pragma warning disable CA1720 // Typename in member.
    [Serializable]
    [JsonObject]
    public class SetViewModelResponseModel
    {
        public SetViewModelResponseModel(long configurationId)
        {
            ConfigurationId = configurationId;
        }

        #region Public Members

        /// <summary>
        /// Decoder configuration id.
        /// </summary>
        [JsonProperty("configurationId")]
        public long ConfigurationId { get; set; }

        #endregion
    }
#pragma warning restore CA1720 // Typename in member.
}
