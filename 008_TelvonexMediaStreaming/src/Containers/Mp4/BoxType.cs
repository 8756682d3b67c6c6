namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Each value is the four-character box type as ASCII bytes read big-endian. Example: 'ftyp' is
    /// 66 74 79 70.
    /// </summary>
    internal enum BoxType : uint
    {
        FileType = 0x66747970, // 'ftyp'
        MovieExtendsType = 0x6D766578, // 'mvex'
        TrackExtendsType = 0x74726578, // 'trex'
        MovieType = 0x6D6F6F76, // 'moov'
        MovieHeaderType = 0x6D766864, // 'mvhd'
        TrackType = 0x7472616B, // 'trak'
        TrackHeaderType = 0x746B6864, // 'tkhd'
        MediaType = 0x6D646961, // 'mdia'
        MediaHeaderType = 0x6D646864, // 'mdhd'
        HandlerReferenceType = 0x68646C72, // 'hdlr'
        MediaInformationType = 0x6D696E66, // 'minf'
        DataInformationType = 0x64696E66, // 'dinf'
        DataReferenceType = 0x64726566, // 'dref'
        /// <summary>
        /// The fourth byte is 0x20, a space, so the code is 'url' followed by a space.
        /// </summary>
        DataEntryUrlType = 0x75726C20, // 'url'
        SampleTableType = 0x7374626C, // 'stbl'
        SampleDescriptionType = 0x73747364, // 'stsd'
        AvcSampleType = 0x61766331, // 'avc1'
        AvcDecoderConfigurationType = 0x61766343, // 'avcC'
        SegmentType = 0x73747970, // 'styp'
        Av1SampleType = 0x61763031, // 'av01'
        Av1DecoderConfigurationType = 0x61763143, // 'av1C'
        HevcDecoderConfigurationType = 0x68766343, // 'hvcC'
        HevcSampleType = 0x68766331, // 'hvc1'
        Hev1SampleType = 0x68657631, // 'hev1'
        TimeToSampleType = 0x73747473, // 'stts'
        SampleTimeToChunkType = 0x73747363, // 'stsc'
        ChunkOffsetType = 0x7374636F, // 'stco'
        /// <summary>
        /// Digits are part of the code; the last two bytes are the characters '6' and '4'.
        /// </summary>
        ChunkLargeOffsetType = 0x636F3634, // 'co64'
        SampleSizeType = 0x7374737A, // 'stsz'
        SyncSampleType = 0x73747373, // 'stss'
        VideoMediaHeaderType = 0x766D6864, // 'vmhd'
        MovieFragmentType = 0x6D6F6F66, // 'moof'
        MovieFragmentHeaderType = 0x6D666864, // 'mfhd'
        TrackFragmentType = 0x74726166, // 'traf'
        TrackFragmentHeaderType = 0x74666864, // 'tfhd'
        TrackFragmentDecodeTimeType = 0x74666474, // 'tfdt'
        TrackFragmentRunType = 0x7472756E, // 'trun'
        MediaDataType = 0x6D646174, // 'mdat'
        UserExtensionType = 0x75756964, // 'uuid'
        FreeSpaceType = 0x66726565, // 'free'
        SkipType = 0x736B6970, // 'skip'
        ColorParametersType = 0x636F6C72, // 'colr'
        PixelAspectRatioType = 0x70617370, // 'pasp'
        EditType = 0x65647473, // 'edts'
        CompositionTimeToSampleType = 0x63747473, // 'ctts'
        UserDataType = 0x75647461, // 'udta'
        IndependentAndDisposableSamplesType = 0x73647470, // 'sdtp'
        FieldHandlingType = 0x6669656C, // 'fiel'
        Chrm = 0x6368726D, // 'chrm'
        Mp4AudioSampleType = 0x6D703461, // 'mp4a'
        Mp4VisualSampleType = 0x6D703476, // 'mp4v'
        SoundMediaHeaderType = 0x736D6864, // 'smhd'
        ElementaryStreamDescriptorType = 0x65736473, // 'esds'
        MetaType = 0x6D657461, // 'meta'
        SampleToGroupType = 0x73626770, // 'sbgp'
        SampleGroupDescriptionType = 0x73677064, // 'sgpd'
        MovieFragmentRandomAccessOffsetType = 0x6D667261, // 'mfra'
    }
}
