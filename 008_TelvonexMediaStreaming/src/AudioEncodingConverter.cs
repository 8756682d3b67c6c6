using System;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming
{
	/// <summary>
	/// Contains a pair of extension methods to convert an audio encoding to a textual representation and vice versa.
	/// </summary>
	public static class AudioEncodingConverter
	{
		/// <summary>
		/// Converts an audio encoding into a textual representation that e.g. can be used in media descriptions.
		/// </summary>
		/// <param name="audioEncoding">An audio encoding.</param>
		/// <returns>A textual representation of the audio encoding.</returns>
		public static string ToText(this AudioEncoding audioEncoding)
		{
			// Only these encodings have text; any other value throws, even if it is a valid member
			// of the enum.
			switch (audioEncoding)
			{
				case AudioEncoding.None:
					return "None";

				case AudioEncoding.Unknown:
					return "Unknown";

				case AudioEncoding.G711:
					return "G.711";

				case AudioEncoding.G726:
					return "G.726";

				case AudioEncoding.Aac:
					return "AAC";

				default:
					throw new ArgumentException("Unknown audio encoding: " + audioEncoding, nameof(audioEncoding));
			}
		}
	}
}
