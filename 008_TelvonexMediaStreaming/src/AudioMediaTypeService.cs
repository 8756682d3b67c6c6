using System;
using System.Globalization;
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.Codecs.Aac;
using Telvonex.MediaStreaming.Codecs.PcmAudio;
using Telvonex.MediaStreaming.DirectShow;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;

namespace Telvonex.MediaStreaming
{
	/// <summary>
	/// Class holding helper methods for audio media types.
	/// </summary>
	internal static class AudioMediaTypeService
	{
		/// <summary>
		/// Creates a media type that describes an audio stream with G.711 as media subtype for the MediaSubtypes property.
		/// </summary>
		/// <returns>A media type description that corresponds to G.711 audio.</returns>
		public static TelvonexMediaType CreateG711AudioType()
		{
			// G.711 always uses the fixed bitrate from the PCM service.
			return GetG7xxAudioType(AudioEncoding.G711, PcmAudioService.G711Bitrate);
		}

		/// <summary>
		/// Creates a media type that describes an audio stream with G.726 as media subtype for the MediaSubtypes property.
		/// </summary>
		/// <returns>A media type description that corresponds to G.726 audio.</returns>
		public static TelvonexMediaType CreateG726AudioType(uint bitrate)
		{
			// The bitrate picks the G.726 subtype and fills the wave format, so only rates the PCM
			// service knows will work.
			return GetG7xxAudioType(AudioEncoding.G726, bitrate);
		}

		/// <summary>
		/// Creates a media type that describes an audio stream with Telvonex Mu-law 128 as media subtype for the MediaSubtypes property.
		/// </summary>
		/// <returns>A media type description that corresponds to Telvonex Mu-law 128 audio.</returns>
		public static TelvonexMediaType CreateTelvonexMulaw128AudioType()
		{
			return GetG7xxAudioType(AudioEncoding.TelvonexMulaw128, PcmAudioService.TelvonexMulaw128Bitrate);
		}

		/// <summary>
		/// Creates a media type that describes an audio stream with AAC LC as media subtype for the MediaSubtypes property.
		/// </summary>
		/// <param name="channels">Number of audio channels.</param>
		/// <param name="sampleFrequency">Sampling frequency.</param>
		/// <param name="bitrate">Optional bitrate, only used when creating media type for AAC sent from a live source.</param>
		/// <returns>A media type description that corresponds to AAC LC audio.</returns>
		/// <exception cref="GeneralMediaException">Unsupported number of audio channels.</exception>
		public static TelvonexMediaType CreateAacAudioType(byte channels, uint sampleFrequency, uint? bitrate = null)
		{
			// Channel counts above 7 are rejected before any bytes are built.
			if (channels > 7)
			{
				throw new GeneralMediaException($"Unsupported number of audio channels: {channels}");
			}

			Guid mediaSubType = DirectShowDefinitions.MediaSubtypeAac;

			// The second byte contains the format tag.
			ushort formatTag = Convert.ToUInt16(mediaSubType.ToString("N", CultureInfo.InvariantCulture).Substring(4, 4), 16);

			// AAC sent with a live source does not contain any frame length or bitrate
			// Set a fixed size equal to what the SDK components is expecting.
			// AAC LC is fixed bitrate at 1/8*sample_rate.
			uint aacSampleSize = bitrate / 8 ?? sampleFrequency;

			// The AAC extra bytes go after the wave format, and their length is recorded as its
			// extra size.
			var aacFrame = AacService.GetAacExtraBytes(channels, sampleFrequency);
			ushort aacFrameSize = (ushort)aacFrame.Length;

			// This is a fixed value written into the wave format; it is not derived from the
			// stream.
			ushort bitsPerSample = 2;

			// With a bitrate the block align is bitrate / sampleFrequency, for example 64000 /
			// 16000 = 4; without one it is 8.
			var waveFormatEx = new WaveFormatEx(
				formatTag,
				channels,
				sampleFrequency,
				aacSampleSize,
				bitsPerSample,
				(ushort)(bitrate / sampleFrequency ?? 8),
				aacFrameSize);

			// The format size covers the fixed wave format structure plus its extra bytes, so it
			// must match what is written below.
			var internalTelvonexMediaType = new InternalTelvonexMediaType(
				DirectShowDefinitions.MediaTypeAudio,
				mediaSubType,
				false,
				false,
				0,
				DirectShowDefinitions.FormatWaveFormatExtended,
				(uint)(WaveFormatEx.StructureSize + waveFormatEx.Size));

			// The writes below must fill this buffer exactly: header, wave format, then the AAC
			// extra bytes.
			var data = new byte[InternalTelvonexMediaType.BeginningSize + internalTelvonexMediaType.FormatSize];
			var writer = new ByteSequenceWriter(data);
			internalTelvonexMediaType.WriteTelvonexMediaTypeBeginning(writer);
			waveFormatEx.Write(writer);
			writer.Write(aacFrame);

			return new TelvonexMediaType(MajorFormat.Audio, data);
		}

		/// <summary>
		/// Creates an immutable class holding audio information; such as audio encoding, channels, samples per second and bitrate.
		/// </summary>
		/// <param name="audioType">An (audio) media type.</param>
		/// <returns>Audio information.</returns>
		/// <exception cref="GeneralMediaException">Invalid audio media type provided.</exception>
		public static AudioInformation GetAudioInformation(TelvonexMediaType audioType)
		{
			Parameter.RequiresNotNull(audioType);

			// The header must be read first, because it gives the type and format checked before
			// the wave format is read.
			var bsr = new ByteSequenceReader(audioType.MediaTypeData);
			var internalTelvonexMediaType = InternalTelvonexMediaType.ReadTelvonexMediaTypeBeginning(bsr);

			if (internalTelvonexMediaType.MediaType != DirectShowDefinitions.MediaTypeAudio)
			{
				throw new GeneralMediaException($"Invalid audio media type: {internalTelvonexMediaType.MediaType}");
			}

			if (internalTelvonexMediaType.FormatType != DirectShowDefinitions.FormatWaveFormatExtended)
			{
				throw new GeneralMediaException($"Invalid audio format type: {internalTelvonexMediaType.FormatType}");
			}

			var waveFormatEx = WaveFormatEx.Deserialize(bsr);
			// The bitrate is rebuilt from average bytes per second, for example 8000 bytes per
			// second gives 64000 bits per second.
			return new AudioInformation(ToAudioEncoding(internalTelvonexMediaType.MediaSubtype), waveFormatEx.Channels, waveFormatEx.SamplesPerSec, waveFormatEx.AverageBytesPerSec * 8);
		}

		private static AudioEncoding ToAudioEncoding(Guid mediaSubtype)
		{
			// Older subtype identifiers are still accepted and mapped to the current encoding.
			if (mediaSubtype == DirectShowDefinitions.MediaSubtypeG711 ||
				mediaSubtype == DirectShowDefinitions.MediaSubtypeG711Obsolete)
			{
				return AudioEncoding.G711;
			}

			// The G.721 and G.723 subtypes also map to G.726.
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

			// An unknown subtype throws instead of returning Unknown.
			throw new GeneralMediaException($"Invalid audio media sub-type: {mediaSubtype}");
		}

		private static TelvonexMediaType GetG7xxAudioType(AudioEncoding encoding, uint bitrate)
		{
			var internalTelvonexMediaType = GetG7xxInternalTelvonexMediaType(PcmAudioService.GetDirectShowMediaSubtype(encoding, bitrate));
			var waveFormatEx = PcmAudioService.GetWaveFormatEx(encoding, bitrate);

			var data = new byte[InternalTelvonexMediaType.BeginningSize + internalTelvonexMediaType.FormatSize];
			var writer = new ByteSequenceWriter(data);
			internalTelvonexMediaType.WriteTelvonexMediaTypeBeginning(writer);
			waveFormatEx.Write(writer);

			return new TelvonexMediaType(MajorFormat.Audio, data);
		}

		private static InternalTelvonexMediaType GetG7xxInternalTelvonexMediaType(Guid mediaSubtype)
		{
			// G.7xx types use fixed-size samples of 240 and a format block with no extra bytes.
			return new InternalTelvonexMediaType(
				DirectShowDefinitions.MediaTypeAudio,
				mediaSubtype,
				true,
				false,
				240,
				DirectShowDefinitions.FormatWaveFormatExtended,
				(uint)WaveFormatEx.StructureSize);
		}
	}
}
