/*
 * Immutable JSON record identifying a stream by external device info id, manufacturer and media
 * source id, with optional stream parameters and video Uri that default to null.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.Decoder
{
    public class MediaStreams
    {
        public MediaStreams(string externalIpDeviceInfoId, string manufacturer, long mediaSourceId,
                            string externalIpDeviceStreamParameters = null, Uri videoUri = null)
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
        /// The key keeps IP in capitals while the property uses Ip, so renaming the property does
        /// not rename the key.
        /// </summary>
        [JsonProperty("externalIPDeviceInfoId")]
        public string ExternalIpDeviceInfoId { get; }

        [JsonProperty("externalIPDeviceStreamParameters")]
        public string ExternalIPDeviceStreamParameters { get; }

        [JsonProperty("videoUri")]
        public Uri VideoUri { get; }

        [JsonProperty("manufacturer")]
        public string Manufacturer { get; }
    }
}
