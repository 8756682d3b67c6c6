namespace Telvonex.MediaStreaming.Protocols.Sdp;

using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.RtspClient.Rtp;

/// <summary>
/// Service contextualizing AAC SDP fmtp data.
/// </summary>
internal class AacSdpFmtpService
{
    private const uint DefaultAacBitrate = 32000;

    /// <summary>
    /// Generate the fmtp attribute value for AAC.
    /// </summary>
    /// <param name="payloadId">MPEG-4 payload id.</param>
    /// <param name="audioInformation">Audio information.</param>
    /// <returns>Sdp fmtp attribute.</returns>
    public static string GetAacFmtpAttributeValue(uint payloadId, AudioInformation audioInformation)
    {
        Parameter.RequiresNotNull(audioInformation);
        Parameter.Requires(audioInformation.AudioEncoding == AudioEncoding.Aac);

        // Every field other than payload id and bitrate is fixed, so the config value does not
        // follow the actual sample rate or channels of audioInformation.
        string format = "{0} streamtype=5; profile-level-id=15; mode=AAC-hbr; config=1408; sizeLength=13; indexLength=3; indexDeltaLength=3; profile=1; bitrate={1};";
        return string.Format(CultureInfo.InvariantCulture, format, payloadId, audioInformation.Bitrate);
    }

    /// <summary>
    /// Parse audio AAC configuration.
    /// </summary>
    /// <remarks>
    /// It is preferred to have a bitrate configured, as fewer assumptions in calculations is needed.
    /// With less assumptions, the SDK will do basic buffering based on time rather on size.
    /// </remarks>
    /// <param name="formatParameters">SDP fmtp data.</param>
    /// <returns>AAC configuration data.</returns>
    public static AacConfigurationData ParseAacConfigurationData(string? formatParameters)
    {
        return new AacConfigurationData(
            bitrate: GetBitrate(formatParameters, DefaultAacBitrate)
        );
    }

    private static uint GetBitrate(string? formatParameters, uint defaultBitrate)
    {
        // When no bitrate is found, or the fmtp text is null, 32000 is assumed.
        return GetBitrateFromSdpAttribute(formatParameters) ?? defaultBitrate;
    }

    private static uint? GetBitrateFromSdpAttribute(string? formatParameters)
    {
        if (formatParameters == null)
        {
            return null;
        }

        int? bitrate = SdpAttributeParser.GetInlineIntegerParameter(formatParameters, "bitrate", false);
        if (bitrate == null)
        {
            return null;
        }

        // A negative parsed bitrate would wrap to a large unsigned value here.
        return (uint)bitrate.Value;
    }
}
