/*
 * Immutable snapshot of one call as reported by the device, filled by Json.NET through the
 * constructor because the properties have no setters. Nine fields are marked Required.Always, so a
 * reply missing any of them fails deserialization, while the last four use Required.Default and
 * may be absent.
 */
using System;

using IxtaLin.CallService.Private;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaLin.CallService
{
    [JsonObject]
    public class CallStatus
    {
        /// <summary>
        /// Values are stored exactly as given, with no checks, so null strings are kept.
        /// </summary>
        public CallStatus(
            string callId,
            string source,
            CallState callState,
            string callStateReason,
            DateTime startTime,
            CallDirection direction,
            string deviceAddress,
            string remoteAddress,
            string callType,
            DateTime stopTime,
            string audioCodec,
            string videoCodec,
            string sipAccountId)
        {
            CallId = callId;
            Source = source;
            CallState = callState;
            CallStateReason = callStateReason;
            StartTime = startTime;
            Direction = direction;
            DeviceAddress = deviceAddress;
            RemoteAddress = remoteAddress;
            CallType = callType;
            StopTime = stopTime;
            AudioCodec = audioCodec;
            VideoCodec = videoCodec;
            SipAccountId = sipAccountId;
        }

        [JsonProperty("CallId", Required = Required.Always)]
        public string CallId { get; }

        [JsonProperty("Source", Required = Required.Always)]
        public string Source { get; }

        [JsonProperty("CallState", ItemConverterType = typeof(StringEnumConverter), Required = Required.Always)]
        public CallState CallState { get; }

        [JsonProperty("CallStateReason", Required = Required.Always)]
        public string CallStateReason { get; }

        [JsonProperty("StartTime", Required = Required.Always)]
        public DateTime StartTime { get; }

        [JsonProperty("Direction", ItemConverterType = typeof(StringEnumConverter), Required = Required.Always)]
        public CallDirection Direction { get; }

        /// <summary>
        /// The wire name DeviceURI differs from the property name, so renaming the property leaves
        /// the JSON key unchanged; RemoteURI below works the same way.
        /// </summary>
        [JsonProperty("DeviceURI", Required = Required.Always)]
        public string DeviceAddress { get; }

        [JsonProperty("RemoteURI", Required = Required.Always)]
        public string RemoteAddress { get; }

        [JsonProperty("CallType", Required = Required.Always)]
        public string CallType { get; }

        /// <summary>
        /// StopTime is a non-nullable DateTime, so when the field is missing it holds
        /// default(DateTime), which is DateTime.MinValue.
        /// </summary>
        [JsonProperty("StopTime", Required = Required.Default)]
        public DateTime StopTime { get; }

        [JsonProperty("AudioCodec", Required = Required.Default)]
        public string AudioCodec { get; }

        [JsonProperty("VideoCodec", Required = Required.Default)]
        public string VideoCodec { get; }

        /// <summary>
        /// The JSON key is spelled SIPAccountId, with a different casing from the property.
        /// </summary>
        [JsonProperty("SIPAccountId", Required = Required.Default)]
        public string SipAccountId { get; }
    }
}
