/*
 * Holds the mutable state of one RTSP client session: the session identifier, SDP-derived URLs and
 * media descriptions, per-stream SETUP responses and the request CSeq counter. Each outgoing
 * request is recorded with AddUnrespondedRequest, and TryGetCorrespondingRequest later matches an
 * incoming response to it by CSeq. The pending list is bounded, and the oldest entries are dropped
 * first. In careless mode, a response CSeq far from the expected next value is treated as
 * wrapping, and the jump is accumulated into an offset that is applied to later lookups.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Protocols.HttpAuthentication;
using Telvonex.MediaStreaming.Protocols.Rtsp;
using Telvonex.MediaStreaming.Protocols.Sdp;

namespace Telvonex.MediaStreaming.RtspClient
{
    internal class RtspClientSessionData : IRtspClientSessionData
    {
        /// <summary>
        /// A distance between a response CSeq and the expected next CSeq that reaches this value
        /// counts as wrapping in careless mode.
        /// </summary>
        public static readonly int MaxCSeqGapAllowed = 30000;

        private const int InitialSequenceNumber = 1;
        /// <summary>
        /// Once this many requests are pending, enqueuing another evicts the oldest, and a late
        /// response to an evicted request then finds nothing.
        /// </summary>
        private static readonly int MaxUnrespondedRequests = 300;

        private readonly RtspRequestDataQueue unrespondedRequests;
        private readonly Dictionary<Uri, RtspResponse> setupResponses;
        /// <summary>
        /// When true, large CSeq jumps from the server are remapped through
        /// responseSequenceNumberOffset instead of simply failing to match.
        /// </summary>
        private readonly bool useCarelessMode;
        private IReadOnlyList<Uri> streamUrls;
        private int nextStreamUrlIndex;
        /// <summary>
        /// Raw CSeq of the last response handled, used to compute the expected next value.
        /// </summary>
        private int latestResponseSequenceNumber;
        /// <summary>
        /// Accumulated correction added to response CSeq values; it only changes in careless mode.
        /// </summary>
        private int responseSequenceNumberOffset;

        public RtspClientSessionData(bool useCarelessMode = false)
        {
            this.useCarelessMode = useCarelessMode;
            unrespondedRequests = new RtspRequestDataQueue(MaxUnrespondedRequests);
            setupResponses = new Dictionary<Uri, RtspResponse>();
            SessionIdentifier = null;
        }

        public RtspClientState State { get; set; }

        public bool IsTearingDown { get; set; }

        public string SessionIdentifier { get; set; }

        public Uri SdpControlBaseUrl { get; set; }

        public Uri PresentationUrl { get; set; }

        public IReadOnlyList<SdpMediaDescription> SdpMediaDescriptions { get; set; }

        public RtspResponse PlayResponse { get; set; }

        public DateTime MediaStartTime { get; set; }

        public DateTime ReceiverStartTime { get; set; }

        public int NextRequestSequenceNumber { get; set; }

        public string GetRtspTransport(int streamIndex)
        {
            // Each stream gets an even/odd pair of interleaved channels: stream 0 uses 0-1 and
            // stream 2 uses 4-5.
            return string.Format(CultureInfo.InvariantCulture, "RTP/AVP/TCP;unicast;interleaved={0}-{1}", 2 * streamIndex,
                2 * streamIndex + 1);
        }

        public void AddUnrespondedRequest(RtspRequestData requestData)
        {
            Parameter.RequiresNotNull(requestData);
            // Rejecting a duplicate CSeq keeps the SingleOrDefault in TryGetRequestData from ever
            // meeting two matches, which would throw.
            if (unrespondedRequests.Where(request =>
                    request.RtspRequest.SequenceNumber == requestData.RtspRequest.SequenceNumber).Any())
            {
                throw new GeneralMediaException(
                    $"The list of unresponded requests already contains an item with sequence number {requestData.RtspRequest.SequenceNumber}.");
            }

            unrespondedRequests.Enqueue(requestData);
        }

        public RtspRequestData TryGetCorrespondingRequest(RtspResponse response)
        {
            // Example: the latest response was 40005, so 40006 is expected; a response with CSeq 6
            // is 40000 away, the offset grows by 40000, and the lookup uses 6 + 40000 = 40006.
            if (useCarelessMode && IsWrappingDetected(response, out var sequenceNumberDifference))
            {
                responseSequenceNumberOffset += sequenceNumberDifference;
                Log.Warn(
                    $"Unexpected CSeq wrapping: got {response.SequenceNumber} when latest was {latestResponseSequenceNumber}.");
            }

            var requestSequenceNumber = GetCorrectedRequestSequenceNumber(response);
            // The raw CSeq is stored, not the corrected one, so the next wrap check compares
            // against what the server actually sent.
            latestResponseSequenceNumber = response.SequenceNumber;

            // Null when no pending request has this CSeq, for instance because it was evicted.
            return TryGetRequestData(requestSequenceNumber);
        }

        public void SetStreamUrls(IReadOnlyList<Uri> urls)
        {
            Parameter.RequiresNotNull(urls);
            streamUrls = urls;
            nextStreamUrlIndex = 0;
        }

        public StreamUrlData GetNextStreamUrl()
        {
            // Hands out the URLs in order together with their index, then returns null once they
            // are exhausted or when none were set.
            if (streamUrls != null && nextStreamUrlIndex < streamUrls.Count)
            {
                var streamUrlData = new StreamUrlData(nextStreamUrlIndex, streamUrls[nextStreamUrlIndex]);
                nextStreamUrlIndex++;
                return streamUrlData;
            }

            return null;
        }

        public void SetSetupResponse(Uri streamUrl, RtspResponse response)
        {
            Parameter.RequiresNotNull(streamUrl);
            Parameter.RequiresNotNull(response);
            // A second response for the same URL replaces the first.
            setupResponses[streamUrl] = response;
        }

        public RtspResponse GetSetupResponse(Uri streamUrl)
        {
            Parameter.RequiresNotNull(streamUrl);
            // An unknown URL throws rather than returning null.
            if (!setupResponses.TryGetValue(streamUrl, out var response))
            {
                throw new GeneralMediaException($"Unknown stream URL: {streamUrl}");
            }

            return response;
        }

        /// <summary>
        /// Clears the pending requests, the SETUP responses and the CSeq wrap tracking, and sets
        /// the next CSeq to 1; the stream URL list, PresentationUrl and the two start times are
        /// left as they are.
        /// </summary>
        public void Reset()
        {
            unrespondedRequests.Clear();
            setupResponses.Clear();
            State = RtspClientState.Init;
            IsTearingDown = false;
            SessionIdentifier = null;
            SdpControlBaseUrl = null;
            SdpMediaDescriptions = null;
            PlayResponse = null;
            NextRequestSequenceNumber = InitialSequenceNumber;
            latestResponseSequenceNumber = 0;
            responseSequenceNumberOffset = 0;
        }

        private RtspRequestData TryGetRequestData(int requestSequenceNumber)
        {
            return unrespondedRequests.SingleOrDefault(request => request.RtspRequest.SequenceNumber == requestSequenceNumber);
        }

        private bool IsWrappingDetected(RtspResponse response, out int sequenceNumberDifference)
        {
            var next = latestResponseSequenceNumber + 1;
            var diff = Math.Abs(response.SequenceNumber - next);
            // Because of Math.Abs, a forward jump and a backward jump of 30000 or more both count.
            if (diff >= MaxCSeqGapAllowed)
            {
                sequenceNumberDifference = diff;
                return true;
            }

            sequenceNumberDifference = 0;
            return false;
        }

        private int GetCorrectedRequestSequenceNumber(RtspResponse response)
        {
            return useCarelessMode ? response.SequenceNumber + responseSequenceNumberOffset : response.SequenceNumber;
        }
    }
}
