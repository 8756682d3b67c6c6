/*
 * Describes an audio track by encoding name, sample rate and bit rate. Note that the JSON key for
 * the bit rate is "bitRate", with a capital R.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class MediaAudio
	{
		public MediaAudio(string encoding, int sampleRate, int bitrate)
		{
			this.Encoding = encoding;
			this.SampleRate = sampleRate;
			this.Bitrate = bitrate;
		}

		[JsonProperty("encoding")]
		public string Encoding { get; }

		[JsonProperty("sampleRate")]
		public int SampleRate { get; }

		[JsonProperty("bitRate")]
		public int Bitrate { get; }
	}
}
