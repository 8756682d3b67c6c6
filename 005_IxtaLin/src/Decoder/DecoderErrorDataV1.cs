using System.ComponentModel;
using Newtonsoft.Json;

namespace IxtaLin.Decoder
{
    /// <summary>
    /// Describes a decoder error with an internal <see cref="DecoderErrorCodeV1"/> code for describing the source of the error with optional
    /// view/stream ids for specifying which view or stream was problematic.
    /// </summary>
    public class DecoderErrorDataV1
    {
        /// <summary>
        /// A value of -1 means the error is not tied to a stream or view.
        /// </summary>
        public DecoderErrorDataV1(DecoderErrorCodeV1 errorCode, int streamId = -1, int viewId = -1)
        {
            ErrorCode = errorCode;
            StreamId = streamId;
            ViewId = viewId;
        }

        public DecoderErrorCodeV1 ErrorCode { get; }
#pragma warning disable CA1720 // Typename in member.
        /// <summary>
        /// When the JSON omits the field, Populate supplies -1 instead of 0.
        /// </summary>
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int StreamId { get; }
#pragma warning restore CA1720 // Typename in member.
        [DefaultValue(-1)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Populate)]
        public int ViewId { get; }
    }
}
