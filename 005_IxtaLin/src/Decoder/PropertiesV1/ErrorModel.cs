using System;
using System.Text;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    /// <summary>
    /// Raw V1 error record with a numeric code and a free-text message.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class ErrorModel
    {
        /// <summary>
        /// There are no defaults: callers must pass -1 explicitly, and an absent viewId or streamId
        /// in the JSON reads as 0, not -1.
        /// </summary>
        public ErrorModel(int code, string message, int viewId, int streamId)
        {
            Code = code;
            Message = message;
            ViewId = viewId;
            StreamId = streamId;
        }

        #region Public Members

        /// <summary>
        /// Error code.
        /// </summary>
        [JsonProperty("code")]
        public int Code { get; set; }

        /// <summary>
        /// Message describing the error.
        /// </summary>
        [JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// View id. -1 if the error message does not apply to a specific view.
        /// </summary>
        [JsonProperty("viewId")]
        public int ViewId { get; set; }
#pragma warning disable CA1720 // Typename in member.
        /// <summary>
        /// Stream id. -1 if the error message does not apply to a specific stream.
        /// </summary>
        [JsonProperty("streamId")]
        public int StreamId { get; set; }
#pragma warning restore CA1720 // Typename in member.
        #endregion
    }
}
