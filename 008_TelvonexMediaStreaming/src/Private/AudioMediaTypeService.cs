/*
 * Builds serialized audio media-type descriptors and reads them back. Each builder fills one byte
 * array with the 64-byte header from InternalTelvonexMediaType, then a wave-format block, plus the
 * AacService extra bytes for AAC, and wraps the array as an audio TelvonexMediaType. The G711,
 * G726 and TelvonexMulaw128 builders share GetG7xxAudioType, which takes subtype and wave format
 * from PcmAudioService. GetAudioInformation checks the header's type GUIDs, then reads the wave
 * format that follows.
 */
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.Codecs.PcmAudio;
using Telvonex.MediaStreaming.DirectShow;
using Telvonex.MediaStreaming.Serialization;
using System;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace Telvonex.MediaStreaming.Private
{
	internal static class AudioMediaTypeService
	{
		public static TelvonexMediaType CreateG711AudioType()
		{
			return GetG7xxAudioType(AudioEncoding.G711, PcmAudioService.G711Bitrate);
		}

		/// <summary>
		/// PcmAudioService chooses both the subtype and the wave format from this bitrate.
		/// </summary>
		public static TelvonexMediaType CreateG726AudioType(uint bitrate)
		{
			return GetG7xxAudioType(AudioEncoding.G726, bitrate);
		}

		public static TelvonexMediaType CreateTelvonexMulaw128AudioType()
		{
			return GetG7xxAudioType(AudioEncoding.TelvonexMulaw128, PcmAudioService.TelvonexMulaw128Bitrate);
		}

		public static TelvonexMediaType CreateAacAudioType(byte channels, uint bitrate, uint sampleFrequency)
		{
			// Counts 0 through 7 pass; only 8 and above are rejected here.
			if (channels > 7)
			{
				throw new MediaException("Unsupported number of audio channels: {0}", channels);
			}

			var mediaSubtype = DirectShowDefinitions.MediaSubtypeAac;

			// The format tag is hex digits 4 to 7 of the subtype's 32-digit "N" form, the low 16
			// bits of its first GUID field; a subtype beginning 0000abcd yields 0xABCD.
			var wformatTag = Convert.ToUInt16(mediaSubtype.ToString("N", CultureInfo.InvariantCulture).Substring(4, 4), 16);
			// Integer division: 128000 becomes 16000, and GetAudioInformation multiplies by 8
			// again, so bitrates not divisible by 8 come back rounded down.
			var averageBytesPerSecond = bitrate / 8;
			var extra = AacService.GetAacExtraBytes(channels, sampleFrequency);
			var cbSize = (ushort)extra.Length;
			var nBlockAlign = (ushort)2;
			// Truncated quotient: 128000 / 48000 gives 2.
			var wExpF = (ushort) (bitrate / sampleFrequency);
			var waveFormatEx = new WaveFormatEx(wformatTag, channels, sampleFrequency, averageBytesPerSecond, nBlockAlign, wExpF, cbSize);
			// Unlike the G7xx types, samples are not fixed-size and sample size is 0; the buffer
			// below is sized from this format size.
			var internalType = new InternalTelvonexMediaType(DirectShowDefinitions.MediaTypeAudio, mediaSubtype, false, false, 0, DirectShowDefinitions.FormatWaveFormatExtended, (uint)(WaveFormatEx.StructureSize + waveFormatEx.Size));
			var typeBytes = new byte[InternalTelvonexMediaType.BeginningSize + (long)internalType.FormatSize];
			var byteSequenceWriter = new ByteSequenceWriter(typeBytes);
			// The header goes first so GetAudioInformation finds the wave format right after its
			// 64 bytes.
			internalType.WriteTelvonexMediaTypeBeginning(byteSequenceWriter);
			waveFormatEx.Write(byteSequenceWriter);
			byteSequenceWriter.Write(extra);

			return new TelvonexMediaType(MajorFormat.Audio, typeBytes);
		}

		public static AudioInformation GetAudioInformation(TelvonexMediaType audioType)
		{
			Parameter.RequiresNotNull(audioType);

			var byteReader = new ByteSequenceReader(audioType.MediaTypeData);
			var mediaType = InternalTelvonexMediaType.ReadTelvonexMediaTypeBeginning(byteReader);

			if (mediaType.MediaType != DirectShowDefinitions.MediaTypeAudio)
			{
				throw new MediaException("Invalid audio media type: {0}", mediaType.MediaType);
			}

			if (mediaType.FormatType != DirectShowDefinitions.FormatWaveFormatExtended)
			{
				throw new MediaException("Invalid audio format type: {0}", mediaType.FormatType);
			}

			var waveFormat = WaveFormatEx.Deserialize(byteReader);
			// AAC extra bytes after the wave format are not read; the bitrate is
			// AverageBytesPerSec times 8.
			return new AudioInformation(ToAudioEncoding(mediaType.MediaSubtype), waveFormat.Channels, waveFormat.SamplesPerSec, waveFormat.AverageBytesPerSec * 8);
		}

		/// <summary>
		/// Several subtypes collapse into one encoding, such as both G726 rates and the obsolete
		/// G721 and G723 subtypes, so the exact subtype is lost; unlisted subtypes throw.
		/// </summary>
		private static AudioEncoding ToAudioEncoding(Guid mediaSubtype)
		{
			if (mediaSubtype == DirectShowDefinitions.MediaSubtypeG711 || mediaSubtype == DirectShowDefinitions.MediaSubtypeG711Obsolete)
			{
				return AudioEncoding.G711;
			}

			if (mediaSubtype == DirectShowDefinitions.MediaSubtypeG726Rate24 ||
				mediaSubtype == DirectShowDefinitions.MediaSubtypeG726Rate32 ||
				mediaSubtype == DirectShowDefinitions.MediaSubtypeG721Obsolete ||
				mediaSubtype == DirectShowDefinitions.MediaSubtypeG723Obsolete)
			{
				return AudioEncoding.G726;
			}

			if (mediaSubtype == DirectShowDefinitions.MediaSubtypeAac)
			{
				return AudioEncoding.Aac;
			}

			if (mediaSubtype == DirectShowDefinitions.MediaSubtypeTelvonexMulaw128)
			{
				return AudioEncoding.TelvonexMulaw128;
			}

			throw new MediaException("Invalid audio media sub-type: {0}", mediaSubtype);
		}

		private static TelvonexMediaType GetG7xxAudioType(AudioEncoding encoding, uint bitrate)
		{
			var mediaSubtype = PcmAudioService.GetDirectShowMediaSubtype(encoding, bitrate);
			var internalType = GetG7xxInternalTelvonexMediaType(mediaSubtype);
			var waveFormat = PcmAudioService.GetWaveFormatEx(encoding, bitrate);
			// FormatSize here is the bare wave-format structure size, so no extra bytes follow it.
			var typeBytes = new byte[InternalTelvonexMediaType.BeginningSize + (long)internalType.FormatSize];
			var byteSequenceWriter = new ByteSequenceWriter(typeBytes);
			internalType.WriteTelvonexMediaTypeBeginning(byteSequenceWriter);
			waveFormat.Write(byteSequenceWriter);

			return new TelvonexMediaType(MajorFormat.Audio, typeBytes);
		}

		/// <summary>
		/// G7xx types are declared as fixed-size 240-byte samples without temporal compression.
		/// </summary>
		private static InternalTelvonexMediaType GetG7xxInternalTelvonexMediaType(Guid mediaSubtype)
		{
			return new InternalTelvonexMediaType(	DirectShowDefinitions.MediaTypeAudio,
												mediaSubtype,
												true,
												false,
												240,
												DirectShowDefinitions.FormatWaveFormatExtended,
												(uint)WaveFormatEx.StructureSize);
		}
	}
}
