/*
 * Represents one SDP b= bandwidth line. It is either parsed from text with a regular expression or
 * built through its properties, and ToString writes it back in b=type:value form.
 */
namespace Telvonex.MediaStreaming.Protocols.Sdp
{
	using System;
	using System.Globalization;
	using System.Text.RegularExpressions;
	using Telvonex.MediaStreaming.MediaExceptions;
	using Telvonex.MediaStreaming.Protocols.Sdp.EnumExtensions;

	internal class SdpBandwidth : ICloneable
	{
		private int bandwidth;
		/// <summary>
		/// A default-built instance has type AS and bandwidth 0.
		/// </summary>
		private BandwidthType bandwidthType = BandwidthType.AS;

		public SdpBandwidth()
		{
		}

		public SdpBandwidth(string sdpBandwidthData)
		{
			ArgumentNullException.ThrowIfNull(sdpBandwidthData, "sdpBandwidthData");

			// The pattern is unanchored, so a leading b= is skipped: "b=AS:128" yields type AS and
			// bandwidth 128.
			var match = Regex.Match(sdpBandwidthData, @"(?<Type>(AS)|(CT)):(?<Bandwidth>\d+)");
			if (!match.Success)
			{
				throw new SdpMediaException("Invalid SDP Bandwidth line: " + sdpBandwidthData);
			}

			this.bandwidthType = SdpParser.ToBandwidthType(match.Groups["Type"].Value);
			// Digits beyond the Int32 range make Convert.ToInt32 throw OverflowException instead
			// of SdpMediaException.
			this.bandwidth = Convert.ToInt32(match.Groups["Bandwidth"].Value, CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Get or set the bandwidth modifier type
		/// </summary>
		public BandwidthType BandwidthType
		{
			get { return this.bandwidthType; }
			set { this.bandwidthType = value; }
		}

		/// <summary>
		/// Get or set the bandwidth value
		/// </summary>
		public int Bandwidth
		{
			get { return this.bandwidth; }
			set { this.bandwidth = value; }
		}

		/// <summary>
		/// Returns an SDP media bandwidth description
		/// </summary>
		/// <returns>SDP media bandwidth description</returns>
		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "b={0}:{1}", this.bandwidthType.AsString(), this.bandwidth);
		}

		public object Clone()
		{
			// Both values go through setters that do no checks.
			var clone = new SdpBandwidth
			{
				BandwidthType = this.BandwidthType,
				Bandwidth = this.Bandwidth
			};
			return clone;
		}
	}
}
