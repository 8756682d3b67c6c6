namespace Telvonex.MediaStreaming.Codecs.Av1.Obu;

/// <summary>
/// The sequence header element is described in 3 different sections of the specification:
/// <list type="bullet">
/// <item>Section "Annex B Media Types"</item>
/// <item>Section "5.5.1. General sequence header OBU syntax"</item>
/// <item>Section "5.9.3. General timing parameters syntax"</item>
/// </list>
/// We will deserialize the header in 2 steps. First we will extract the original properties
/// in our class, then the "follower" data structure containing the duplicated info.
/// </summary>
internal class SequenceHeader
{
    /// <summary>
    /// Third byte packs tier, high bit depth, twelve bit, mono chrome and both subsampling flags
    /// into bits 7 to 2, and ChromaSamplePosition into the low bits, so that value must stay below
    /// 4 or it spills into subsampling. Example: profile 0, level 8 gives second byte 0x08.
    /// </summary>
    public Av1ConfigurationData SerializeCodecPrivate() =>
        new(
            new
            (
                [
                    // first byte: marker based and codec version
                    0x81,

                    // second byte: codec profile and codec level
                    (byte)((SeqProfile << 5) | SeqLevelIdx0),

                    // third byte: all kind of boolean flags
                    (byte)(
                        ((SeqTier0 ? (byte)1 : (byte)0) << 7)                        |
                        ((ColorConfig.HighBitDepth ? (byte)1 : (byte)0) << 6)        |
                        ((ColorConfig.TwelveBit ? (byte)1 : (byte)0) << 5)           |
                        ((ColorConfig.MonoChrome ? (byte)1 : (byte)0) << 4)          |
                        ((ColorConfig.ChromaSubSamplingX ? (byte)1 : (byte)0) << 3)  |
                        ((ColorConfig.ChromaSubSamplingY ? (byte)1 : (byte)0) << 2)  |
                        (byte)ColorConfig.ChromaSamplePosition
                    ),

                    // fourth byte: initialPresentationDelayMinusOne which is not implemented
                    0x00
                ]
            ),
            this.ColorConfig.ColorDescription
        );

    public uint MaxFrameWidth { get; set; }

    public uint MaxFrameHeight { get; set; }

    public bool ReducedStillPictureHeader { get; set; }

    public int SeqProfile { get; set; }

    public int SeqLevelIdx0 { get; set; }

    public bool SeqTier0 { get; set; }

    public ColorConfig ColorConfig { get; set; }

    /// <summary>
    /// Reads fields in bitstream order. Skipped fields must still be consumed, or every later field
    /// comes from the wrong bits. Only profile, first operating point level and tier, maximum frame
    /// size and color config are kept.
    /// </summary>
    public static SequenceHeader Deserialize(BitSequenceReader reader)
    {
        var sequenceHeader = new SequenceHeader();
        var hasTimingInfo = false;
        var bufferDelayLength = 0u;

        sequenceHeader.SeqProfile = reader.ReadByte(3);
        _ = reader.ReadBit(); // still picture

        sequenceHeader.ReducedStillPictureHeader = reader.ReadBit();
        // A reduced header has one level, no timing info and no tier bit, so SeqTier0 stays false.
        if (sequenceHeader.ReducedStillPictureHeader)
        {
            // Flawed but only if condition !IsOpPtOutputLayerSet(i)

            sequenceHeader.SeqLevelIdx0 = reader.ReadByte(5);
        } 
        else
        {
            var timingInfoPresentFlag = reader.ReadBit();
            if (timingInfoPresentFlag)
            {
                // Timing info is read only to advance the reader.
                TimingInfo.Deserialize(reader);
                hasTimingInfo = reader.ReadBit();
                if (hasTimingInfo)
                {
                    DecoderModelInfo(reader, out var bufferDelayLengthMinusOne);
                    bufferDelayLength = bufferDelayLengthMinusOne + 1u;
                }
            }

            var initialDisplayDelayPresentFlag = reader.ReadBit();
            // The loop runs the read value plus one times, so 0 still reads one operating point.
            var bObuCntMinusOne = reader.ReadByte(5);
            for (int i = 0; i <= bObuCntMinusOne; i++)
            {
                _ = reader.ReadUInt(12); // OperatingPointLayeredIndex

                var seqLevelIdx = reader.ReadByte(5);
                // Only the first operating point fills the kept level and tier; the others are
                // read and dropped.
                if (i == 0)
                {
                    sequenceHeader.SeqLevelIdx0 = seqLevelIdx;
                }
                
                // The tier bit exists only for levels above 7; otherwise SeqTier0 stays false.
                if (seqLevelIdx > 7)
                {
                    var seqTier = reader.ReadBit();
                    if (i == 0)
                    {
                        sequenceHeader.SeqTier0 = seqTier;
                    }
                }

                // decoder_model_present_for_this_op[ i ]
                if (hasTimingInfo && reader.ReadBit())
                {
                    _ = reader.ReadULong(bufferDelayLength); // DecoderModelInfo.DecoderBuffer
                    _ = reader.ReadULong(bufferDelayLength); // DecoderModelInfo.LeadBuffer
                    _ = reader.ReadBit();         // DecoderModelInfo.LowDelayMode
                }

                // Flawed but only if initial_display_delay_present_for_this_op[ i ]
                if (initialDisplayDelayPresentFlag && reader.ReadBit())
                {
                    _ = reader.ReadByte(4);
                }
            }
        }

        // Bit counts and sizes are both stored minus one. Example: 10 means 11 bits, and a read
        // value of 1919 gives width 1920.
        var frameWidthBitsMinusOne = reader.ReadByte(4);
        var frameHeightBitsMinusOne = reader.ReadByte(4);

        sequenceHeader.MaxFrameWidth = reader.ReadUInt(frameWidthBitsMinusOne + 1u) + 1;
        sequenceHeader.MaxFrameHeight = reader.ReadUInt(frameHeightBitsMinusOne + 1u) + 1;

        var frameIdNumbersPresentFlag = false;
        // Reduced headers carry no frame id flag, so it stays false.
        if (!sequenceHeader.ReducedStillPictureHeader)
        {
           frameIdNumbersPresentFlag = reader.ReadBit();
        }

        if (frameIdNumbersPresentFlag)
        {
            _ = reader.ReadByte(4);
            _ = reader.ReadByte(3);
        }

        // Skipping use_128x128_superblock, enable_filter_intra and enable_intra_edge_filter

        _ = reader.ReadBit();
        _ = reader.ReadBit();
        _ = reader.ReadBit();

        if (!sequenceHeader.ReducedStillPictureHeader)
        {
            _ = reader.ReadBit(); // enable_interintra_compound
            _ = reader.ReadBit(); // enable_masked_compound

            _ = reader.ReadBit(); // enable_warped_motion
            _ = reader.ReadBit(); // enable_dual_filter

            var enableOrderHint = reader.ReadBit();
            if (enableOrderHint is true)
            {
                // Skipping enable_jnt_comp and enable_ref_frame_mvs
                _ = reader.ReadBit();
                _ = reader.ReadBit();
            }

            var seqChooseScreenContentTools = reader.ReadBit();
            // When the choose flag is set, no force bit is read.
            var seqForceScreenContentTools = seqChooseScreenContentTools ?
                ObuConstants.SelectScreenContentTools :
                reader.ReadByte(1);

            // The && leaves the integer motion vector choose bit unread when the force value is
            // zero; swapping the operands would read one bit too many.
            if (seqForceScreenContentTools > 0 && reader.ReadBit() is false /* seq_choose_integer_mv */)
            {
                _ = reader.ReadByte(1); // seq_force_integer_mv
            }

            if (enableOrderHint is true)
            {
                _ = reader.ReadByte(3); // order_hint_bits_minus_1
            }
        }

        // Skipping enable_superres, enable_cdef and enable_restoration
        _ = reader.ReadBit();
        _ = reader.ReadBit();
        _ = reader.ReadBit();

        // ColorConfig Deserialize method is calling into SequenceHeader so we need to pass the current state
        // of the sequence header in our call here.

        sequenceHeader.ColorConfig = ColorConfig.Deserialize(reader, sequenceHeader);

        _ = reader.ReadBit(); // film_grain_params_present
        
        return sequenceHeader;
    }

    /// <summary>
    /// Advances the reader and keeps only buffer_delay_length_minus_1; field widths and order must
    /// match the bitstream exactly.
    /// </summary>
    private static void DecoderModelInfo(BitSequenceReader reader, out byte bufferDelayLengthMinusOne)
    {
        // Skipping reading: num_units_in_decoding_tick, buffer_removal_time_length_minus_1 and
        // frame_presentation_time_length_minus_1

        bufferDelayLengthMinusOne = reader.ReadByte(5);
        reader.Step(32);
        _ = reader.ReadByte(5);
        _ = reader.ReadByte(5);
    }
}
