using System;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.PropertiesV1
{
    /// <summary>
    /// One stream entry of a set-view request. StreamId is the value SegmentModel.Stream refers to.
    /// </summary>
    [Serializable]
    [JsonObject]
    public class StreamModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StreamModel"/> class.
        /// </summary>
        /// <param name="streamId">Stream id.</param>
        /// <param name="url">Url to video source.</param>
        /// <param name="videoCodec">Video codec. Defaults to H.264 (h264) video if not specified.</param>
        /// <param name="audioCodec">Audio codec. Defaults to AAC (aac) audio if not specified.</param>
        /// <param name="userName">Username to use for authenticating against the media source. Required to close recordings.</param>
        /// <param name="password">Password to use for authenticating against the media source. Required to close recordings.</param>
        public StreamModel(int streamId, Uri url, string videoCodec, string audioCodec, string userName, string password)
        {
            // Null codecs are stored as null, and this class applies no default.
            StreamId = streamId;
            // Newtonsoft writes the Uri as a string.
            Url = url;
            VideoCodec = videoCodec;
            AudioCodec = audioCodec;
            // Credentials are plain string fields serialized with the rest of the object, under
            // the keys "username" and "password".
            UserName = userName;
            Password = password;
        }

        #region Public Members

        /// <summary>
        /// Stream id.
        /// </summary>
#pragma warning disable CA1720 // Typename in member.
        [JsonProperty("streamId")]
        public int StreamId { get; set; }
#pragma warning restore CA1720 // Typename in member.

        /// <summary>
        /// Url to video source.
        /// </summary>
        [JsonProperty("url")]
        public Uri Url { get; set; }

        /// <summary>
        /// Video codec. Defaults to H.264 (h264) video if not specified.
        /// </summary>
        [JsonProperty("videoCodec")]
        public string VideoCodec { get; set; }

        /// <summary>
        /// Audio codec. Defaults to AAC (aac) audio if not specified.
        /// </summary>
        [JsonProperty("audioCodec")]
        public string AudioCodec { get; set; }

        /// <summary>
        /// Username to use for authenticating against the media source. Required to close recordings.
        /// </summary>
        [JsonProperty("username")]
        public string UserName { get; set; }

        /// <summary>
        /// Password to use for authenticating against the media source. Required to close recordings.
        /// </summary>
        [JsonProperty("password")]
        public string Password { get; set; }

        #endregion
    }
}
