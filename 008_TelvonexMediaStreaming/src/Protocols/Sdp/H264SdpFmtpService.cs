namespace Telvonex.MediaStreaming.Protocols.Sdp;

using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.RtspClient.Rtp;
using static Telvonex.Core.Logging.Log;
using System.Globalization;
using Telvonex.Core.Contracts;

/// <summary>
/// Service providing capabilities to deal with SDP fmtp data for H.264.
/// </summary>
internal class H264SdpFmtpService
{
    /// <summary>
    /// Generate the fmtp attribute value for H.264.
    /// </summary>
    /// <param name="payloadId">MPEG-4 payload id.</param>
    /// <param name="packetizationMode">H.264 RTP packetization mode.</param>
    /// <param name="parameterSets">
    /// Parameter sets, such as VPS, SPS, PPS.
    /// Shall be passed in the same order as they appear in the stream.
    /// </param>
    /// <returns>Sdp fmtp attribute.</returns>
    public static string GetH264FmtpAttributeValue(uint payloadId, uint packetizationMode, IReadOnlyList<DataSpan> parameterSets)
    {
        // The profile level id is always fixed at 420029, whatever the parameter sets contain.
        return string.Format(CultureInfo.InvariantCulture, "{0} packetization-mode={1}; profile-level-id=420029; sprop-parameter-sets={2}",
            payloadId, packetizationMode, GetH264SpropParameterSetsText(parameterSets));
    }

    /// <summary>
    /// Parse parameter sets from H.264 sdp fmtp data.
    /// </summary>
    /// <param name="formatParameters">Sdp fmtp data.</param>
    public static IReadOnlyList<DataSpan> ParseH264ParameterSets(string formatParameters)
    {
        // The parameter is required; its absence is a media error rather than an empty result.
        string? h264SpropParameterSetsReceivedText = SdpAttributeParser.GetInlineParameter(formatParameters, "sprop-parameter-sets", true);
        if (h264SpropParameterSetsReceivedText == null)
        {
            throw new GeneralMediaException("Missing sprop-parameter-sets parameter.");
        }

        Debug($"sprop-parameter-sets: {h264SpropParameterSetsReceivedText}");
        // Empty entries are dropped, so a trailing or doubled comma is tolerated; order is kept as
        // in the text.
        return h264SpropParameterSetsReceivedText.Split(Separator, StringSplitOptions.RemoveEmptyEntries)
            .Select(GetBinaryParameterSet)
            .ToArray();
    }

    private static string GetH264SpropParameterSetsText(IReadOnlyList<DataSpan> parameterSets)
    {
        IEnumerable<string> parameterSetsText = parameterSets.Select(parameterSet =>
            Convert.ToBase64String(parameterSet.ToByteArray()));
        // Sets are joined by commas in the given order, matching the split used when parsing.
        return string.Join(",", parameterSetsText);
    }

    internal static readonly char[] Separator = new[] { ',' };

    private static DataSpan GetBinaryParameterSet(string parameterSet)
    {
        try
        {
            return (DataSpan)Convert.FromBase64String(parameterSet);
        }
        catch (FormatException e)
        {
            // Invalid base64 is reported with the offending text, keeping the format error as
            // inner exception.
            throw new GeneralMediaException("Invalid parameter set: " + parameterSet, e);
        }
    }
}
