/*
 * Converts H.265 parameter sets between NAL unit byte spans and the sprop-vps, sprop-sps and
 * sprop-pps values of an SDP fmtp attribute. Generation groups the given sets by the NAL type read
 * from each one's first byte and Base64-encodes each group into a comma-separated list. Parsing
 * reads the three parameters from an fmtp string, splits each on commas and Base64-decodes every
 * entry.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using Telvonex.Core.Logging;
	using Telvonex.MediaStreaming.Codecs.H265;
	using Telvonex.MediaStreaming.MediaExceptions;
	using Telvonex.MediaStreaming.RtspClient.Rtp;


	#pragma warning disable namespacecheck1 // Rule: Type should be located in namespace based on project and/or folder structure - Ignored for backwards compatibility.
	internal class H265SdpFmtpService
	#pragma warning restore namespacecheck1 // Rule: Type should be located in namespace based on project and/or folder structure
	{
		/// <summary>
		/// H.265 parameter sets
		/// </summary>
		public static string GetH265FmtpAttributeValue(uint payloadId, IReadOnlyList<DataSpan> parameterSets)
		{
			// Each group keeps the input order of its sets, sets of any other NAL type are left
			// out, and a type with no sets gives an empty value, e.g. "96
			// sprop-vps=<b64>;sprop-sps=<b64>;sprop-pps=;".
			return string.Format(
				CultureInfo.InvariantCulture,
				"{0} sprop-vps={1};sprop-sps={2};sprop-pps={3};",
				payloadId,
				GetH265SpropText(GetParameterSetsByType(parameterSets, H265NalUnitType.VideoParameterSet)),
				GetH265SpropText(GetParameterSetsByType(parameterSets, H265NalUnitType.SequenceParameterSet)),
				GetH265SpropText(GetParameterSetsByType(parameterSets, H265NalUnitType.PictureParameterSet)));
		}

		public static IReadOnlyList<DataSpan> ParseH265ParameterSets(string formatParameters)
		{
			var parameterSets = new List<DataSpan>();

			// The result is always grouped VPS, then SPS, then PPS, whatever their order in the
			// string; if any of the three is missing, the parse stops with an exception.
			var parameterSet = SdpAttributeParser.GetInlineParameter(formatParameters, "sprop-vps", true);
			ThrowIfNotExist(parameterSet, "sprop-vps");
			parameterSets.AddRange(GetConvertedSets(parameterSet));

			parameterSet = SdpAttributeParser.GetInlineParameter(formatParameters, "sprop-sps", true);
			ThrowIfNotExist(parameterSet, "sprop-sps");
			parameterSets.AddRange(GetConvertedSets(parameterSet));

			parameterSet = SdpAttributeParser.GetInlineParameter(formatParameters, "sprop-pps", true);
			ThrowIfNotExist(parameterSet, "sprop-pps");
			parameterSets.AddRange(GetConvertedSets(parameterSet));

			return parameterSets;
		}

		private static DataSpan[] GetParameterSetsByType(IEnumerable<DataSpan> parameterSets, H265NalUnitType h265NalUnitType)
		{
			// Reads the first byte of each span, so every span must hold at least the NAL header.
			return parameterSets.Where(parameterSet => GetNalUnitType(parameterSet) == h265NalUnitType).ToArray();
		}

		/// <summary>
		/// The type sits in bits 1 to 6 of the first header byte: a first byte of 0x40 gives (0x40
		/// &amp; 0x7E) &gt;&gt; 1 = 32.
		/// </summary>
		private static H265NalUnitType GetNalUnitType(DataSpan parameterSet)
		{
			// NAL unit type codes are 6 bits, see section 7.3.1.2
			return (H265NalUnitType)((parameterSet[0] & 0x7E) >> 1);
		}

		private static string GetH265SpropText(IReadOnlyList<DataSpan> nalUnits)
		{
			var nalBytes = nalUnits
				.Select(nalUnit => Convert.ToBase64String(nalUnit.ToByteArray()));

			return string.Join(",", nalBytes);
		}

		private static void ThrowIfNotExist(string set, string parameterName)
		{
			if (set == null)
			{
				throw new GeneralMediaException("Missing " + parameterName + " parameter.");
			}

			Log.Debug($"{parameterName}: {set}");
		}

		private static DataSpan[] GetConvertedSets(string set)
		{
			return set.Split(',').Select(GetBinaryParameterSet).ToArray();
		}

		private static DataSpan GetBinaryParameterSet(string parameterSet)
		{
			try
			{
				return (DataSpan)Convert.FromBase64String(parameterSet);
			}
			catch (FormatException ex)
			{
				// Callers see GeneralMediaException with the offending text, with the
				// FormatException kept as the inner exception.
				throw new GeneralMediaException("Invalid parameter set: " + parameterSet, ex);
			}
		}
	}
}
