using System.Globalization;

namespace Telvonex.MediaStreaming
{
	/// <summary>
	/// Immutable class holding audio information.
	/// </summary>
	public class AudioInformation
	{
		/// <summary>
		/// Creates an audio information object.
		/// </summary>
		/// <param name="audioEncoding">Audio encoding.</param>
		/// <param name="channels">Number of channels.</param>
		/// <param name="sampleFrequency">Number of samples per second.</param>
		/// <param name="bitrate">Bits per second.</param>
		internal AudioInformation(AudioEncoding audioEncoding, uint channels, uint sampleFrequency, uint bitrate)
		{
			// Values are stored without range checks, so zero channels or zero frequency are kept
			// as given.
			AudioEncoding = audioEncoding;
			Channels = channels;
			SampleFrequency = sampleFrequency;
			Bitrate = bitrate;
		}

		/// <summary>
		/// Gets audio encoding.
		/// </summary>
		public AudioEncoding AudioEncoding { get; }

		/// <summary>
		/// Gets number of channels.
		/// </summary>
		public uint Channels { get; }

		/// <summary>
		/// Gets number of samples per second.
		/// </summary>
		public uint SampleFrequency { get; }

		/// <summary>
		/// Gets bits per second.
		/// </summary>
		public uint Bitrate { get; }

		/// <summary>
		/// Produces a string representation of this <see cref="AudioInformation"/> instance.
		/// </summary>
		/// <returns>A string representation of this <see cref="AudioInformation"/> instance.</returns>
		public override string ToString()
		{
			// Invariant culture keeps the numbers free of culture-specific grouping.
			return string.Format(CultureInfo.InvariantCulture, "Audio: {0}, channels: {1}, {2} samples/second, {3} bits/second", AudioEncoding.ToText(), Channels, SampleFrequency, Bitrate);
		}
	}
}
