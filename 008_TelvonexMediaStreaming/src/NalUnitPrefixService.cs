/*
 * Splits frame data into NAL units for a given prefix format and joins them again under another
 * format. TryGetNalUnits chooses between a start-code scan and a big-endian length-field reader,
 * and returns null when the data does not fit the format. GetNalUnits turns that null into an
 * exception. ToPrefixedData puts a prefix in front of each unit. GetNalUnitPrefixFormat maps a
 * FourCC to the prefix format its payloads use, and MediaTypeConversionFilter relies on these
 * methods to re-frame video.
 */
using Telvonex.Core.Contracts;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.Serialization;
using JetBrains.Annotations;

namespace Telvonex.MediaStreaming;

public static class NalUnitPrefixService {
    /// <summary>
    /// The arrays stay private and are exposed only as read-only lists through the properties
    /// below.
    /// </summary>
    private static readonly byte[] ThreeByteStartCodeData = new byte[] { 0, 0, 1 };
    private static readonly byte[] FourByteStartCodeData = new byte[] { 0, 0, 0, 1 };

    public static IReadOnlyList<byte> ThreeByteStartCode => ThreeByteStartCodeData;
    public static IReadOnlyList<byte> FourByteStartCode => FourByteStartCodeData;

    [CanBeNull]
    public static IReadOnlyList<DataSpan> TryGetNalUnits(
        DataSpan source,
        NalUnitPrefixFormat format) =>
            format switch {
                NalUnitPrefixFormat.None => [source],
                NalUnitPrefixFormat.OneByteLengthField => TryGetNalUnitsUsingLengthField(
                    source,
                    extractor => GetLength(extractor, 1, reader => reader.Read())),
                NalUnitPrefixFormat.TwoByteLengthField => TryGetNalUnitsUsingLengthField(
                    source,
                    extractor => GetLength(extractor, 2, reader => BigEndianDeserializer.DeserializeUInt16(reader))),
                NalUnitPrefixFormat.FourByteLengthField => TryGetNalUnitsUsingLengthField(
                    source,
                    extractor => GetLength(extractor, 4, BigEndianDeserializer.DeserializeUInt32)),
                NalUnitPrefixFormat.ThreeByteStartCode => TryGetNalUnitsUsingStartCode(source, ThreeByteStartCode),
                NalUnitPrefixFormat.FourByteStartCode => TryGetNalUnitsUsingStartCode(source, FourByteStartCode),
                _ => throw Asserter.FailException("Unsupported prefix format: {0}", format)
            };

    [NotNull]
    public static IReadOnlyList<DataSpan> GetNalUnits(
        DataSpan source,
        NalUnitPrefixFormat format) {
        var nalUnits = TryGetNalUnits(source, format);
        if (nalUnits == null) {
            throw new GeneralMediaException("Could not parse frame data using NAL unit length format.");
        }
        return nalUnits;
    }

    [NotNull]
    public static DataSpan ToPrefixedData([NotNull] IReadOnlyList<DataSpan> nalUnits, NalUnitPrefixFormat format) {
        // Each unit becomes a prefix span followed by the unit span, and all spans are handed in
        // order to a new DataSpan. For example, FourByteLengthField with units of 5 and 3 bytes
        // gives 00 00 00 05, the first unit, 00 00 00 03, then the second unit.
        var prefixedDataProducer = GetPrefixedDataProducer(format);

        return new DataSpan(
            nalUnits
                .SelectMany(span => prefixedDataProducer(span))
                .ToArray());
    }

    public static NalUnitPrefixFormat GetNalUnitPrefixFormat(FourCC fourCC) =>
        fourCC switch {
            FourCC.H264 => NalUnitPrefixFormat.ThreeByteStartCode,
            FourCC.Avc1 => NalUnitPrefixFormat.FourByteLengthField,
            FourCC.Hevc => NalUnitPrefixFormat.ThreeByteStartCode,
            FourCC.Hvc1 => NalUnitPrefixFormat.FourByteLengthField,
            FourCC.Mjpg => NalUnitPrefixFormat.None,
            FourCC.Dx50 => NalUnitPrefixFormat.None,
            FourCC.AV01 => NalUnitPrefixFormat.None,
            _ => throw Asserter.FailException($"Unsupported FourCC: {fourCC}")
        };

    private static Func<DataSpan, IReadOnlyList<DataSpan>> GetPrefixedDataProducer(NalUnitPrefixFormat format) =>
        format switch {
            NalUnitPrefixFormat.None => nalUnit => [nalUnit],
            NalUnitPrefixFormat.OneByteLengthField => nalUnit => [new byte[] { (byte)nalUnit.Length }, nalUnit],
            NalUnitPrefixFormat.TwoByteLengthField => nalUnit => {
                var data = new byte[2];
                var writer = new ByteSequenceWriter(data);
                BigEndianSerializer.Serialize((ushort)nalUnit.Length, writer);
                return [data, nalUnit];
            },
            NalUnitPrefixFormat.FourByteLengthField => nalUnit => {
                var data = new byte[4];
                var writer = new ByteSequenceWriter(data);
                BigEndianSerializer.Serialize(nalUnit.Length, writer);
                return [data, nalUnit];
            },
            NalUnitPrefixFormat.ThreeByteStartCode => nalUnit => [ThreeByteStartCode.ToDataSpan(), nalUnit],
            NalUnitPrefixFormat.FourByteStartCode => nalUnit => [FourByteStartCode.ToDataSpan(), nalUnit],
            _ => throw Asserter.FailException($"Unsupported prefix format: {format}")
        };

    /// <summary>
    /// Bytes before the first start code are dropped, because the first match only sets the data
    /// start. For example, 00 00 01 AA BB 00 00 01 CC gives the units AA BB and CC.
    /// </summary>
    private static List<DataSpan> TryGetNalUnitsUsingStartCode(
        DataSpan source,
        IReadOnlyList<byte> startCode) {
        var startCodeLength = (uint)startCode.Count;

        uint nalUnitDataStartPosition = 0;

        var nalUnits = new List<DataSpan>();

        while (true) {
            var prefixPosition = TryGetNalUnitPrefixPosition(source, nalUnitDataStartPosition, startCode);

            if (prefixPosition == null) {
                break;
            }

            // With three-byte codes, a four-byte code 00 00 00 01 matches one byte in, so the
            // preceding unit keeps a trailing 00.
            if (nalUnitDataStartPosition > 0) {
                var nalUnit = source.Slice(
                    nalUnitDataStartPosition,
                    prefixPosition.Value - nalUnitDataStartPosition);

                nalUnits.Add(nalUnit);
            }

            nalUnitDataStartPosition = prefixPosition.Value + startCodeLength;
        }

        // No start code anywhere means the data is not in this format.
        if (nalUnitDataStartPosition == 0) {
            return null;
        }

        var finalNalUnitLength = source.Length - nalUnitDataStartPosition;
        if (finalNalUnitLength > 0) {
            nalUnits.Add(source.Slice(nalUnitDataStartPosition, finalNalUnitLength));
        }

        // Data made only of start codes, such as exactly 00 00 01, yields no units and therefore
        // null.
        return nalUnits.IsEmpty() ? null : nalUnits;
    }

    private static uint? TryGetNalUnitPrefixPosition(
        DataSpan sequenceHeaderData,
        uint startPosition,
        IReadOnlyList<byte> nalUnitPrefix) {
        // The scan stops once fewer bytes than the pattern length remain, so IsDataMatchingPattern
        // never reads past the end.
        for (var position = startPosition; (sequenceHeaderData.Length - position) >= nalUnitPrefix.Count; position++) {
            if (IsDataMatchingPattern(sequenceHeaderData, position, nalUnitPrefix)) {
                return position;
            }
        }

        return null;
    }

    private static bool IsDataMatchingPattern(DataSpan data, uint startIndex, IReadOnlyList<byte> pattern) {
        for (uint index = 0; index < pattern.Count; index++) {
            if (data[startIndex + index] != pattern[(int)index]) {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Any unit with a truncated length field, a zero length, or a length beyond the remaining
    /// bytes rejects the whole frame. For example, with four-byte fields, 00 00 00 02 AA BB 00 00
    /// 00 01 CC gives AA BB and CC.
    /// </summary>
    private static List<DataSpan> TryGetNalUnitsUsingLengthField(
        DataSpan source,
        Func<ByteArraySpanExtractor, uint?> getLength) {
        var nalUnits = new List<DataSpan>();

        var extractor = new ByteArraySpanExtractor(source);

        while (extractor.RemainingBytes > 0) {
            var length = getLength(extractor);
            if (length == null || length == 0 || extractor.RemainingBytes < length) {
                return null;
            }

            var nalUnit = extractor.Read(length.Value);
            nalUnits.Add(nalUnit);
        }

        // Empty source data never enters the loop and so returns null.
        return nalUnits.IsEmpty() ? null : nalUnits;
    }

    private static uint? GetLength(
        ByteArraySpanExtractor extractor,
        uint numberBytes,
        Func<ByteSequenceReader, uint> deserialize) {
        if (extractor.RemainingBytes < numberBytes) {
            return null;
        }

        // Reading the prefix bytes moves the extractor past them, so the following Read starts at
        // the unit data.
        var reader = new ByteSequenceReader(extractor.Read(numberBytes));
        var length = deserialize(reader);
        return length;
    }
}
