/*
 * Reads an RTSP session's SDP to find the ONVIF backchannel audio stream and returns the channel,
 * payload type, clock rate and encoding needed to send RTP to it. GetBackchannelNegotiation
 * narrows the audio media descriptions to backchannel candidates, picks the first one whose
 * payload list yields a usable codec, resolves its control URL and reads the interleaved channel
 * from the matching SETUP response. Payload selection merges the m-line format list with fmtp and
 * rtpmap attributes into ordered candidates. It then prefers encodings accepted by
 * BackchannelPcmuProfile at 8000 Hz over other accepted ones. Failures at each stage throw
 * GeneralMediaException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.Protocols.Sdp;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.RtspClient;

namespace Telvonex.MediaStreaming.OnvifAudio {
    /// <summary>
    /// ONVIF backchannel negotiation service.
    /// </summary>
    internal sealed class OnvifBackchannelNegotiationService : IOnvifBackchannelNegotiationService {
        /// <summary>
        /// Space and tab separate tokens in the m-line format list and in fmtp values.
        /// </summary>
        static readonly char[] PayloadSeparators = new[] { ' ', '\t' };

        readonly ILog log;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnvifBackchannelNegotiationService"/> class.
        /// </summary>
        /// <param name="log">The log.</param>
        public OnvifBackchannelNegotiationService(ILog log) {
            this.log = log;
        }

        /// <summary>
        /// Gets negotiated backchannel parameters.
        /// </summary>
        /// <param name="session">Initialized RTSP client session.</param>
        /// <returns>Negotiated values for RTP transmission.</returns>
        public BackchannelNegotiation GetBackchannelNegotiation(RtspClientSession session) {
            // Only audio media descriptions are considered; descriptions of other media types
            // never become candidates.
            var audioMediaDescriptions = session.SdpMediaDescriptions
                .Where(mediaDescription => mediaDescription.MediaNameAddress.MediaType == MediaType.Audio)
                .ToList();

            var backchannelDescriptions = audioMediaDescriptions
                .Where(mediaDescription =>
                    HasPropertyAttribute(mediaDescription, "sendonly"))
                .ToList();

            // Control values containing "audioback" are the fallback only when no audio
            // description carries sendonly; if some do but none has a usable payload, the fallback
            // is not tried.
            if (backchannelDescriptions.Count <= 0) {
                backchannelDescriptions = audioMediaDescriptions
                    .Where(mediaDescription => HasControlAttributeContaining(mediaDescription, "audioback"))
                    .ToList();
            }

            var candidateDescriptions = backchannelDescriptions;

            // The first candidate in SDP order with a usable payload wins; null means there were
            // no candidates, or none had an accepted encoding.
            var mediaDescription = SelectPreferredBackchannelDescription(candidateDescriptions);
            if (mediaDescription == null) {
                throw new GeneralMediaException("Could not find ONVIF backchannel audio media description in SDP.");
            }

            // Recomputes the selection that SelectPreferredBackchannelDescription already found
            // for this description, this time throwing if it is absent.
            var payloadSelection = GetPreferredBackchannelPayloadSelection(mediaDescription);
            var mediaControlAttribume = GetRequiredValueAttribute(
                mediaDescription,
                SdpConstants.ControlSdpAttributeName,
                "Missing control attribute for ONVIF backchannel media.");

            // The control value is resolved against the session's SDP base URL and used to look up
            // the session's SETUP response, whose Transport header supplies the channel.
            var controlUrl = StreamUrlData.GetControlUrl(session.SdpControlBaseUrl, mediaControlAttribume);
            var setupResponse = session.GetSetupResponse(controlUrl);

            if (setupResponse.Transport == null) {
                throw new GeneralMediaException("Missing SETUP Transport header for ONVIF backchannel media.");
            }

            var transport = TransportHeader.Parse(setupResponse.Transport);
            // Only the first interleaved channel is used, and it becomes the RTP channel byte, so
            // a Transport header without an interleaved value fails here.
            if (!transport.InterleavedFirst.HasValue) {
                throw new GeneralMediaException("Missing interleaved channel in ONVIF backchannel SETUP response.");
            }

            var payloadType = payloadSelection.PayloadType;
            var advertisedClockRate = payloadSelection.AdvertisedClockRate;
            var rtpMapValue = payloadSelection.RtpMapValue;
            var formatParameters = payloadSelection.FormatParameters;
            var encodingName = payloadSelection.EncodingName;
            // Logs every selection detail before failing so the SDP can be diagnosed; an accepted
            // encoding with no advertised rate would already have been given 8000 Hz.
            if (advertisedClockRate <= 0) {
                this.log.Warn(
                    $"Could not determine RTP clock rate for ONVIF backchannel media. control={mediaControlAttribume}, mediaFormats={mediaDescription.MediaNameAddress.MediaFormatDescription}, selectedPayloadType={payloadType}, selectedEncoding={encodingName ?? "<unknown>"}, selectedRtpMap={rtpMapValue ?? "<none>"}, selectedFmtp={formatParameters ?? "<none>"}");

                throw new GeneralMediaException("Could not determine RTP clock rate for ONVIF backchannel media.");
            }

            // The negotiation keeps both the advertised and the normalized rate; the normalized
            // one is the clock rate the transmitter compares with the input sample frequency.
            var clockRate = BackchannelPcmuProfile.NormalizeClockRate(encodingName, advertisedClockRate);

            return new BackchannelNegotiation(
                (byte)transport.InterleavedFirst.Value,
                payloadType,
                clockRate,
                advertisedClockRate,
                encodingName,
                controlUrl);
        }

        /// <summary>
        /// Returns whether the negotiation is supported by this transmitter.
        /// </summary>
        /// <param name="negotiation">Negotiated values.</param>
        /// <returns>True when encoding is supported.</returns>
        public static bool IsSupportedNegotiation(BackchannelNegotiation negotiation) {
            // Requires an accepted encoding and a positive clock rate.
            return BackchannelPcmuProfile.IsEncoding(negotiation.EncodingName) &&
                negotiation.ClockRate > 0;
        }

        bool TryGetPreferredBackchannelPayloadSelection(
            SdpMediaDescription mediaDescription,
            out BackchannelPayloadSelection payloadSelection
        ) {
            var backchannelPayloadSelections = GetBackchannelPayloadSelections(mediaDescription);

            var knownBackchannelPayloadSelection = default(BackchannelPayloadSelection);
            var hasKnownBackchannelPayloadSelection = false;

            // A single pass remembers the first candidate with an accepted encoding but returns at
            // once on the first that also advertises 8000 Hz. For example, with accepted
            // candidates 96 at 16000 Hz and then 97 at 8000 Hz the result is 97; with only 96 it
            // is 96.
            for (var index = 0; index < backchannelPayloadSelections.Count; index++) {
                var candidate = backchannelPayloadSelections[index];
                if (!hasKnownBackchannelPayloadSelection && BackchannelPcmuProfile.IsEncoding(candidate.EncodingName)) {
                    knownBackchannelPayloadSelection = candidate;
                    hasKnownBackchannelPayloadSelection = true;
                }

                if (!IsRequiredBackchannelPayloadSelection(candidate)) {
                    continue;
                }

                payloadSelection = candidate;
                return true;
            }

            if (hasKnownBackchannelPayloadSelection) {
                payloadSelection = knownBackchannelPayloadSelection;
                return true;
            }

            // No accepted encoding among the candidates: the selector skips this description and
            // the getter throws.
            payloadSelection = default;
            return false;
        }

        BackchannelPayloadSelection GetPreferredBackchannelPayloadSelection(SdpMediaDescription mediaDescription) {
            if (TryGetPreferredBackchannelPayloadSelection(mediaDescription, out var preferredBackchannelPayloadSelection)) {
                return preferredBackchannelPayloadSelection;
            }

            throw new GeneralMediaException("Could not determine RTP payload type for ONVIF backchannel media.");
        }

        List<BackchannelPayloadSelection> GetBackchannelPayloadSelections(SdpMediaDescription mediaDescription) {
            // Payload types come from the m-line in listed order, and tokens that are not numbers
            // from 0 to 255 are dropped; when none parse, the filters below accept any payload
            // type.
            var mediaPayloadTypes = GetPayloadTypesFromMediaFormatDescription(mediaDescription.MediaNameAddress.MediaFormatDescription)
                .ToList();
            var hasKnownMediaPayloadTypes = mediaPayloadTypes.Count > 0;
            var knownMediaPayloadTypes = new HashSet<byte>(mediaPayloadTypes);

            var formatParametersByPayloadType = new Dictionary<byte, string>();
            var parsedRtpMapsByPayloadType = new Dictionary<byte, SdpRtpMap>();
            var rtpMapValuesByPayloadType = new Dictionary<byte, string>();
            var advertisedPayloadTypeOrder = new List<byte>();

            // First pass collects fmtp lines by payload type; a later line for the same type
            // overwrites an earlier one, and lines with nothing after the type are skipped.
            foreach (var attributeItem in mediaDescription.AttributeCollection) {
                if (attributeItem is not SdpValueAttributeItem valueAttributeItem ||
                    !string.Equals(valueAttributeItem.Attribute, SdpConstants.FmtpSdpAttributeName, StringComparison.OrdinalIgnoreCase) ||
                    !TryParsePayloadTypeAndAttributeValue(valueAttributeItem.Value, out var payloadType, out var valueWithoutPayloadType)) {
                    continue;
                }

                if (hasKnownMediaPayloadTypes && !knownMediaPayloadTypes.Contains(payloadType)) {
                    continue;
                }

                if (!string.IsNullOrWhiteSpace(valueWithoutPayloadType)) {
                    formatParametersByPayloadType[payloadType] = valueWithoutPayloadType;
                }
            }

            // Second pass handles rtpmap lines: parse failures and out-of-range payload types are
            // logged and skipped, and for a repeated payload type the first line wins and fixes
            // the advertised order.
            foreach (var attributeItem in mediaDescription.AttributeCollection) {
                if (attributeItem is not SdpValueAttributeItem valueAttributeItem ||
                    !string.Equals(valueAttributeItem.Attribute, SdpConstants.RtpMapSdpAttributeName, StringComparison.OrdinalIgnoreCase)) {
                    continue;
                }

                SdpRtpMap rtpMap;
                try {
                    rtpMap = SdpRtpMap.ParseValue(valueAttributeItem.Value);
                } catch (MediaException e) {
                    this.log.Warn(
                        "Failed to parse ONVIF backchannel rtpmap attribute. value={0}, error={1}",
                        valueAttributeItem.Value,
                        e.Message);

                    continue;
                }

                if (rtpMap.PayloadType < 0 || rtpMap.PayloadType > byte.MaxValue) {
                    this.log.Warn(
                        "Ignoring ONVIF backchannel rtpmap attribute with unsupported payload type. value={0}",
                        valueAttributeItem.Value);
                    continue;
                }

                var payloadType = (byte)rtpMap.PayloadType;
                if (hasKnownMediaPayloadTypes && !knownMediaPayloadTypes.Contains(payloadType)) {
                    continue;
                }

                if (!parsedRtpMapsByPayloadType.ContainsKey(payloadType)) {
                    parsedRtpMapsByPayloadType[payloadType] = rtpMap;
                    rtpMapValuesByPayloadType[payloadType] = valueAttributeItem.Value;
                    advertisedPayloadTypeOrder.Add(payloadType);
                }
            }

            var backchannelPayloadSelections = new List<BackchannelPayloadSelection>();
            // With an m-line list, its order drives the result, and payload types lacking an
            // rtpmap still appear, with an encoding inferred only for type 0. Example: m-line "0
            // 8" with no rtpmap gives 0 as PCMU (8000 Hz when the profile accepts PCMU) and 8 with
            // a null encoding.
            if (hasKnownMediaPayloadTypes) {
                for (var index = 0; index < mediaPayloadTypes.Count; index++) {
                    var payloadType = mediaPayloadTypes[index];
                    formatParametersByPayloadType.TryGetValue(payloadType, out var formatParameters);
                    if (parsedRtpMapsByPayloadType.TryGetValue(payloadType, out var rtpMap)) {
                        backchannelPayloadSelections.Add(
                            CreateBackchannelPayloadSelection(
                                payloadType,
                                rtpMap.EncodingName,
                                rtpMapValuesByPayloadType[payloadType],
                                formatParameters,
                                rtpMap.ClockRate));
                    } else {
                        backchannelPayloadSelections.Add(
                            CreateBackchannelPayloadSelection(
                                payloadType,
                                encodingName: null,
                                rtpMapValue: null,
                                formatParameters));
                    }
                }

                return backchannelPayloadSelections;
            }

            // Without an m-line list, only payload types with a valid rtpmap appear, in the order
            // they were first advertised.
            for (var index = 0; index < advertisedPayloadTypeOrder.Count; index++) {
                var payloadType = advertisedPayloadTypeOrder[index];
                var rtpMap = parsedRtpMapsByPayloadType[payloadType];
                formatParametersByPayloadType.TryGetValue(payloadType, out var formatParameters);
                backchannelPayloadSelections.Add(
                    CreateBackchannelPayloadSelection(
                        payloadType,
                        rtpMap.EncodingName,
                        rtpMapValuesByPayloadType[payloadType],
                        formatParameters,
                        rtpMap.ClockRate));
            }

            return backchannelPayloadSelections;
        }

        SdpMediaDescription SelectPreferredBackchannelDescription(IReadOnlyList<SdpMediaDescription> candidateDescriptions) {
            for (var index = 0; index < candidateDescriptions.Count; index++) {
                var candidateDescription = candidateDescriptions[index];
                if (TryGetPreferredBackchannelPayloadSelection(candidateDescription, out _)) {
                    return candidateDescription;
                }
            }

            return null;
        }

        static BackchannelPayloadSelection CreateBackchannelPayloadSelection(
            byte payloadType,
            string encodingName,
            string rtpMapValue,
            string formatParameters,
            int? advertisedClockRate = null
        ) {
            var resolvedEncodingName = encodingName;
            var resolvedAdvertisedClockRate = advertisedClockRate ?? 0;

            // Static RTP payload type 0 is PCMU in the RTP/AVP profile, so an unnamed type 0 gets
            // that encoding.
            if (string.IsNullOrWhiteSpace(resolvedEncodingName) && payloadType == 0) {
                resolvedEncodingName = "PCMU";
            }

            // An accepted encoding with no advertised rate defaults to 8000 Hz; a positive
            // advertised rate is kept as it is.
            if (resolvedAdvertisedClockRate <= 0 &&
                BackchannelPcmuProfile.IsEncoding(resolvedEncodingName)) {
                resolvedAdvertisedClockRate = 8000;
            }

            return new BackchannelPayloadSelection(
                payloadType,
                resolvedEncodingName,
                resolvedAdvertisedClockRate,
                rtpMapValue,
                formatParameters);
        }

        static IEnumerable<byte> GetPayloadTypesFromMediaFormatDescription(string mediaFormatDescription) {
            if (string.IsNullOrWhiteSpace(mediaFormatDescription)) {
                yield break;
            }

            var payloadTypeTokens = mediaFormatDescription.Split(PayloadSeparators, StringSplitOptions.RemoveEmptyEntries);
            for (var index = 0; index < payloadTypeTokens.Length; index++) {
                if (byte.TryParse(payloadTypeTokens[index], NumberStyles.Integer, CultureInfo.InvariantCulture, out var payloadType)) {
                    yield return payloadType;
                }
            }
        }

        static bool TryParsePayloadTypeAndAttributeValue(string attributeValue, out byte payloadType, out string valueWithoutPayloadType) {
            payloadType = 0;
            valueWithoutPayloadType = null;

            if (string.IsNullOrWhiteSpace(attributeValue)) {
                return false;
            }

            // Splits the value into the payload type and the rest. Example: "96 mode=20" gives 96
            // and "mode=20"; "96" alone, or a first token above 255, returns false.
            var tokens = attributeValue.Trim().Split(PayloadSeparators, 2, StringSplitOptions.RemoveEmptyEntries);
            if (tokens.Length < 2) {
                return false;
            }

            if (!byte.TryParse(tokens[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out payloadType)) {
                return false;
            }

            valueWithoutPayloadType = tokens[1].Trim();
            return valueWithoutPayloadType.Length > 0;
        }
        /// <summary>
        /// The preferred case is an accepted encoding at exactly 8000 Hz.
        /// </summary>
        static bool IsRequiredBackchannelPayloadSelection(BackchannelPayloadSelection payloadSelection) {
            return BackchannelPcmuProfile.IsEncoding(payloadSelection.EncodingName) &&
                payloadSelection.AdvertisedClockRate == 8000;
        }

        static bool HasPropertyAttribute(SdpMediaDescription mediaDescription, string flag) {
            return mediaDescription.AttributeCollection.PropertyAttributes
                .Any(attribute => string.Equals(attribute.Flag, flag, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Case-insensitive substring match on the control value, so "trackID=audioback" and
        /// "AudioBack" both match.
        /// </summary>
        static bool HasControlAttributeContaining(SdpMediaDescription mediaDescription, string expectedValue) {
            if (!mediaDescription.AttributeCollection.ValueAttributes.TryGetValue(SdpConstants.ControlSdpAttributeName, out var attributeItem)) {
                return false;
            }

            return CultureInfo.InvariantCulture.CompareInfo.IndexOf(
                attributeItem.Value,
                expectedValue,
                CompareOptions.IgnoreCase) >= 0;
        }

        /// <summary>
        /// A missing attribute throws with the caller's message instead of returning null.
        /// </summary>
        static string GetRequiredValueAttribute(SdpMediaDescription mediaDescription, string attributeName, string errorMessage) {
            if (!mediaDescription.AttributeCollection.ValueAttributes.TryGetValue(attributeName, out var attributeItem)) {
                throw new GeneralMediaException(errorMessage);
            }

            return attributeItem.Value;
        }
    }
}
