/*
 * Identifies a stream on an external IP device by info id, manufacturer and media source id. The
 * stream parameters and the video URI are optional and default to null.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.Decoder.Properties
{
    public class MediaStreams
    {
        /// <summary>
        /// Required arguments are not null-checked. This mediaSourceId is stored apart from
        /// MediaSource.MediaSourceId, and nothing here keeps the two equal.
        /// </summary>
        public MediaStreams(string externalIpDeviceInfoId, string manufacturer, long mediaSourceId, string? externalIpDeviceStreamParameters = null, Uri? videoUri = null)
        {
            ExternalIpDeviceInfoId = externalIpDeviceInfoId;
            MediaSourceId = mediaSourceId;
            ExternalIPDeviceStreamParameters = externalIpDeviceStreamParameters;
            VideoUri = videoUri;
            Manufacturer = manufacturer;
        }

        [JsonProperty("mediaSourceId")]
        public long MediaSourceId { get; }

        /// <summary>
        /// The key spells "IP" in upper case while the C# name uses "Ip".
        /// </summary>
        [JsonProperty("externalIPDeviceInfoId")]
        public string ExternalIpDeviceInfoId { get; }

        [JsonProperty("externalIPDeviceStreamParameters")]
        public string? ExternalIPDeviceStreamParameters { get; }

        [JsonProperty("videoUri")]
        public Uri? VideoUri { get; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; }
    }
}
