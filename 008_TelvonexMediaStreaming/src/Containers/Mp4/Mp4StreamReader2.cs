/*
 * Reads an MP4 byte stream from a DataSpan input filter and returns one media frame per Read call.
 * Read first parses boxes until a sample data set has frames. The movie box supplies track and
 * media type information, mdat and moof boxes are stored with their byte addresses, several known
 * box types are skipped, and any other type throws. After each box, a new sample data set is built
 * once both the movie box and an mdat box are known. The first Read returns a media type frame and
 * later calls return sample frames; an EndOfMediaException while parsing becomes an end-of-stream
 * frame.
 */
using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;


namespace Telvonex.MediaStreaming.Containers.Mp4
{
    /// <summary>
    /// Play an MP4 stream.
    /// </summary>
    public class Mp4StreamReader2 : IMediaFrameReadFilter
    {
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Upper limit, in bytes, both for any box payload and for a whole mdat box.
        /// </summary>
        private readonly ulong maxMediaDataSize;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        /// <summary>
        /// Null when no target FourCC is given; it is passed on when the movie box info is built.
        /// </summary>
        private readonly IReadOnlyList<FourCC> targetFourCCs;
        private IDataSpanReadFilter? input;

        /// <summary>
        /// Bytes consumed from the input so far, advanced by DataProvider; used for the start
        /// addresses of mdat payloads and moof boxes.
        /// </summary>
        private uint currentInputPosition;

        private MovieBoxInfo? movieBoxInfo;
        private MovieFragmentBoxInfo? movieFragmentBoxInfo;
        private MediaDataBoxInfo? mediaDataBoxInfo;
        /// <summary>
        /// Cached after the first Read, so the media type frame is returned only once.
        /// </summary>
        private MediaFrame? mediaTypeFrame;
        private SampleDataSet? sampleDataSet;

        /// <summary>
        /// The default size limit is 1,073,741,824 bytes.
        /// </summary>
        public Mp4StreamReader2(
            DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
            ulong maxMediaDataSize = 1024L * 1024 * 1024 /*1 GiB */)
            : this(TypeResolver.Resolve<ITelvonexMediaTypeService>(), DirectShowMediaSubtypeConverter.ToFourCC(h264MediaSubtype), maxMediaDataSize)
        {
        }

        /// <summary>
        /// A null FourCC becomes a null list rather than an empty one.
        /// </summary>
        internal Mp4StreamReader2(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            FourCC? targetFourCC,
            ulong maxMediaDataSize = 1024L * 1024 * 1024 /*1 GiB */)
            : this(telvonexMediaTypeService, targetFourCC == null ? null : new[] { targetFourCC.Value }, maxMediaDataSize)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Mp4StreamReader2"/>.
        /// </summary>
        private Mp4StreamReader2(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IReadOnlyList<FourCC>? targetFourCCs,
            ulong maxMediaDataSize)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.targetFourCCs = targetFourCCs!;
            this.maxMediaDataSize = maxMediaDataSize;
        }

        /// <summary>Gets or sets the input filter.</summary>
        public IDataSpanReadFilter Input
        {
            get => this.input!;
            set
            {
                Asserter.Requires(this.input == null, "Input filter already set.");
                this.input = value;
            }
        }

        /// <summary>
        /// False when no sample data set exists yet, which makes ParseContainer read more boxes.
        /// </summary>
        private bool SampleDataHasMoreFrames => this.sampleDataSet?.NextMediaFrameProvider.HasMoreFrames == true;

        /// <summary>
        /// Starts the filter.
        /// </summary>
        public void Start()
        {
            Asserter.Requires(this.input != null, "Missing input filter.");

            this.log.Debug($"Start");
            this.input!.Start();

            // Only position and sample data set are reset; the movie box info and cached media
            // type frame keep their values.
            this.currentInputPosition = 0;
            this.sampleDataSet = null;
        }

        /// <summary>Reads a media frame.</summary>
        public MediaFrame Read()
        {
            try
            {
                // Parsing runs before the media type frame is returned, so the first call reads
                // boxes until frames exist, which also guarantees movieBoxInfo is set.
                this.ParseContainer();
            }
            catch (EndOfMediaException)
            {
                var eof = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile);
                this.log.Trace(eof);
                return eof;
            }

            // Respond with media type information from the movie box.
            if (this.mediaTypeFrame == null)
            {
                this.mediaTypeFrame = this.telvonexMediaTypeService.CreateMediaTypeFrame(this.movieBoxInfo!.GetTelvonexMediaTypes());
                this.log.Trace(this.mediaTypeFrame);
                return this.mediaTypeFrame;
            }

            Asserter.Requires(this.sampleDataSet != null, "Missing frame provider.");

            // After the first call, ParseContainer returns at once while the current set still has
            // frames.
            var frame = this.sampleDataSet!.NextMediaFrameProvider.TryGetNextMediaFrame();
            // Once the set is drained, clearing fragment and mdat info makes the next Read parse
            // new boxes, and the next set is not built from the old mdat or paired with the old
            // moof.
            if (!this.SampleDataHasMoreFrames)
            {
                this.movieFragmentBoxInfo = null;
                this.mediaDataBoxInfo = null;
            }

            this.log.Trace(frame);
            return frame;
        }

        /// <summary>
        /// Gets filter information.
        /// </summary>
        public FilterInfo GetFilterInfo()
        {
            return new FilterInfo(
                nameof(Mp4StreamReader2),
                this.GetHashCode(),
                new Dictionary<string, string>
                {
                    { nameof(this.targetFourCCs), string.Join(", ", this.targetFourCCs ?? Array.Empty<FourCC>()) },
                    { nameof(this.maxMediaDataSize), $"{this.maxMediaDataSize}" }
                },
                this.Input.GetFilterInfo());
        }

        private DataSpan DataProvider(ulong length)
        {
            // Each read length must fit in a uint, because the input is read by uint length.
            if (length > uint.MaxValue)
            {
                throw new GeneralMediaException($"Read length: {length} is too large.");
            }

            // The position advances by the requested length before the read happens.
            this.currentInputPosition += (uint)length;
            return this.input!.Read((uint)length);
        }

        private void ParseContainer()
        {
            while (!this.SampleDataHasMoreFrames)
            {
                // Reads the next box header through DataProvider, which also advances
                // currentInputPosition.
                var boxFields = BaseBoxFields.Deserialize(this.DataProvider);
                if (boxFields.BoxSize < boxFields.FieldsSize)
                {
                    throw new GeneralMediaException(
                        $"Box size: {boxFields.BoxSize} is smaller than its header size: {boxFields.FieldsSize}");
                }

                // Payload size: a 16-byte box with an 8-byte header has 8 payload bytes.
                var dataSize = boxFields.BoxSize - boxFields.FieldsSize;

                this.log.Trace($"Deserialize {boxFields.Type} {boxFields.BoxSize} bytes");

                if (dataSize > this.maxMediaDataSize)
                {
                    throw new GeneralMediaException(
                        $"Box size: {boxFields.BoxSize} is too large. " +
                        $"Limit is {this.maxMediaDataSize} bytes");
                }

                switch (boxFields.Type)
                {
                    case BoxType.MovieType:
                        this.HandleMovieBox(MovieBox.Deserialize(dataSize, this.DataProvider));
                        break;
                    case BoxType.MediaDataType:
                        // mdat is also checked including its header: with a 1,000-byte limit and
                        // an 8-byte header, a 1,005-byte box passes the payload check at 997 bytes
                        // but fails here.
                        if (boxFields.BoxSize > this.maxMediaDataSize)
                        {
                            throw new GeneralMediaException(
                                $"Media data box size: {boxFields.BoxSize} is too large. " +
                                $"Limit is {this.maxMediaDataSize} bytes");
                        }

                        // The position after the header, which is the first payload byte.
                        var startAddress = this.currentInputPosition;
                        // The whole mdat payload is read here in one call.
                        this.mediaDataBoxInfo = new MediaDataBoxInfo(
                            new MediaDataBox(startAddress, this.DataProvider(dataSize)),
                            startAddress);
                        break;
                    case BoxType.FreeSpaceType:
                    case BoxType.FileType:
                    case BoxType.MovieFragmentRandomAccessOffsetType:
                    case BoxType.SkipType:
                    case BoxType.SegmentType:
                    case BoxType.UserExtensionType:
                        // Known boxes whose content is not used are read and discarded.
                        this.SkipBytes(dataSize);
                        break;
                    case BoxType.MovieFragmentType:
                        // Subtracting the header size gives the address of the moof box header
                        // itself.
                        var startAddressOfMoofBox = this.currentInputPosition - boxFields.FieldsSize;
                        var boxData = this.DataProvider(dataSize).ToByteArraySpan();
                        this.movieFragmentBoxInfo =
                            new MovieFragmentBoxInfo(MovieFragmentBox.Deserialize(boxData), startAddressOfMoofBox);
                        break;
                    default:
                        // Any other box type stops parsing with an exception.
                        throw new GeneralMediaException($"Unexpected box type: 0x{boxFields.Type:X}");
                }

                // As data is located in an mdat box, which can also contain multiple fragments, 
                // each with a moof and an mdat box, these will be called or skipped in several rounds
                this.UpdateNextMediaFrameProvider();
            }
        }

        private void SkipBytes(ulong dataSize)
        {
            this.DataProvider(dataSize);
        }

        private void HandleMovieBox(MovieBox movieBox)
        {
            this.movieBoxInfo = movieBox.CreateMovieInfoBox(this.targetFourCCs);
            this.log.Info(this.movieBoxInfo.VideoTypeConversionInformation.VideoInformation);
        }

        private void UpdateNextMediaFrameProvider()
        {
            // Nothing can be built until both a movie box and an mdat box have been seen.
            if (this.movieBoxInfo == null || this.mediaDataBoxInfo == null)
            {
                return;
            }

            // movieFragmentBoxInfo may still be null here, since only movie and mdat info are
            // required; the previous set is handed over as well.
            var dataSetProvider = new SampleDataSetProvider(
                this.movieBoxInfo,
                this.movieFragmentBoxInfo,
                this.mediaDataBoxInfo,
                this.sampleDataSet);
            this.sampleDataSet = dataSetProvider.GetSampleDataSet();
        }
    }
}
