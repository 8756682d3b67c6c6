/*
 * Turns a stream of MP4 boxes, read through an upstream data-span filter, into media frames. Read
 * calls ParseContainer, which reads box headers through DataProvider until a sample data set has
 * frames ready. The movie box, movie fragment and media data details are kept in fields, and
 * UpdateNextMediaFrameProvider combines them once both movie and media data are known. The first
 * frame returned is a media-type frame built from the movie box, and later reads hand out sample
 * frames one at a time. An EndOfMediaException raised while parsing becomes an end-of-stream
 * frame. Input must be set once before Start is called.
 */
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

namespace Telvonex.MediaStreaming.Containers.Mp4.Private
{
    /// <summary>
    /// Reads the provided data span and generates media frames corresponding
    /// to the mp4 media type, key frame and delta frames.
    /// </summary>
    internal class Mp4StreamReader2 : IMediaFrameReadFilter, IBaseFilter
    {
        private readonly ILog log = Log.Create();

        /// <summary>
        /// Upper bound on the declared size of every box, checked in ParseContainer, so one header
        /// cannot request an arbitrarily large read.
        /// </summary>
        private readonly ulong maxMediaDataSize;
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;
        private readonly IReadOnlyList<FourCC> targetFourCCs;

        private IDataSpanReadFilter input;
        private uint currentInputPosition; // the current location in the overall physical stream read so far

        private MovieBoxInfo movieBoxInfo;
        private MovieFragmentBoxInfo movieFragmentBoxInfo;
        private MediaDataBoxInfo mediaDataBoxInfo;

        /// <summary>
        /// Stays null until the first Read that reaches it, which sets it and returns it instead of
        /// a sample frame, so it is emitted once per instance.
        /// </summary>
        private MediaFrame mediaTypeFrame;
        /// <summary>
        /// Each new SampleDataSetProvider is given the current set, so state is carried from one
        /// media data box to the next.
        /// </summary>
        private SampleDataSet sampleDataSet;


        /// <summary>
        /// Creates a new instance of the Mp4StreamReader.
        /// </summary>
        /// <param name="h264MediaSubtype">
        /// Selects the track by matching its primary codec's FourCC code.
        /// </param>
        /// <param name="maxMediaDataSize">
        /// Indicates the maximum supported size of a media data box.
        /// The default value is set to 1 GB.
        /// </param>
        public Mp4StreamReader2(
            DirectShowMediaSubtype h264MediaSubtype = DirectShowMediaSubtype.H264,
            ulong maxMediaDataSize = 1073741824UL)
            : this(
                  TypeResolver.Resolve<ITelvonexMediaTypeService>(),
                  DirectShowMediaSubtypeConverter.ToFourCC(h264MediaSubtype),
                  maxMediaDataSize)
        { }


        /// <summary>
        /// A null FourCC becomes a null list rather than an empty one, which is passed unchanged to
        /// CreateMovieInfoBox.
        /// </summary>
        internal Mp4StreamReader2(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            FourCC? targetFourCC,
            ulong maxMediaDataSize = 1073741824UL)
            : this(
                  telvonexMediaTypeService,
                  targetFourCC.HasValue
                      ? new [] { targetFourCC.Value }
                      : null,
                  maxMediaDataSize)
        { }


        private Mp4StreamReader2(
            ITelvonexMediaTypeService telvonexMediaTypeService,
            IReadOnlyList<FourCC> targetFourCCs,
            ulong maxMediaDataSize)
        {
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.targetFourCCs = targetFourCCs;
            this.maxMediaDataSize = maxMediaDataSize;
        }


        public IDataSpanReadFilter Input
        {
            get { return input; }
            set
            {
                // The input can only be assigned once. Setting it a second time, even to the same
                // filter, fails the assertion.
                Asserter.Requires(input == null, "Input filter already set.");
                input = value;
            }
        }


        /// <summary>
        /// False while no sample set exists, which keeps ParseContainer reading boxes until a
        /// provider has frames.
        /// </summary>
        private bool SampleDataHasMoreFrames => sampleDataSet != null
                                                && sampleDataSet.NextMediaFrameProvider.HasMoreFrames;


        public void Start()
        {
            Asserter.Requires(input != null, "Missing input filter.");

            log.Debug("Start");

            input.Start();

            // Only the position and the sample set are reset. The movie, fragment, media data and
            // media-type frame fields keep their values.
            currentInputPosition = 0;
            sampleDataSet = null;
        }


        public MediaFrame Read()
        {
            try
            {
                ParseContainer();
            }
            catch (EndOfMediaException)
            {
                var endOfMediaFrame = MediaFrame.CreateEndOfStreamFrame(EndOfStreamDescription.EndOfFile);
                log.Trace(endOfMediaFrame);
                return endOfMediaFrame;
            }

            // ParseContainer has already prepared sample frames at this point. Returning the
            // media-type frame first leaves them queued for the next Read.
            if (mediaTypeFrame == null)
            {
                mediaTypeFrame = telvonexMediaTypeService.CreateMediaTypeFrame(movieBoxInfo.GetTelvonexMediaTypes());
                log.Trace(mediaTypeFrame);
                return mediaTypeFrame;
            }

            Asserter.Requires(sampleDataSet != null, "Missing frame provider.");
            var frame = sampleDataSet.NextMediaFrameProvider.TryGetNextMediaFrame();

            // Once the provider is drained, the fragment and media data are dropped. The next
            // parse must then see a new mdat box before it builds a provider, while the movie box
            // info is kept.
            if (!SampleDataHasMoreFrames)
            {
                movieFragmentBoxInfo = null;
                mediaDataBoxInfo = null;
            }

            log.Trace(frame);
            return frame;
        }


        public FilterInfo GetFilterInfo()
        {
            // A null FourCC list is shown as an empty string.
            var properties = new Dictionary<string, string>
            {
                { "targetFourCCs", string.Join(", ", targetFourCCs ?? new FourCC[0]) },
                { "maxMediaDataSize", $"{maxMediaDataSize}" },
            };

            return new FilterInfo(
                "Mp4StreamReader2",
                this.GetHashCode(),
                properties,
                new[] { Input.GetFilterInfo() });
        }


        /// <summary>
        /// DataProvider function used during stream reading.
        /// Reads from the input filter and advances the current
        /// position in the overall stream.
        /// </summary>
        /// <param name="length">
        /// Number of bytes to read from the input
        /// </param>
        private DataSpan DataProvider(ulong length)
        {
            // DataProvider casts the length to uint for both the position and the read, so larger
            // lengths are rejected instead of truncated.
            if (length > uint.MaxValue)
            {
                throw new GeneralMediaException(
                    $"Requested read length: {length} exceeds the supported maximum of {uint.MaxValue} bytes");
            }

            // The position advances by the requested length before the read, so it counts bytes
            // requested rather than bytes returned.
            currentInputPosition += (uint)length;
            return input.Read((uint)length);
        }


        // Loops until a media frame was parsed
        private void ParseContainer()
        {
            while (!SampleDataHasMoreFrames)
            {
                var fields = BaseBoxFields.Deserialize(DataProvider);

                // Without this check, subtracting the header size would underflow the unsigned
                // remainder. For example, BoxSize 4 with an 8-byte header would wrap to a huge
                // length.
                if (fields.BoxSize < fields.FieldsSize)
                {
                    throw new GeneralMediaException(
                        $"Invalid box size: {fields.BoxSize} for box type 0x{fields.Type:X}. " +
                        $"Box header requires {fields.FieldsSize} bytes");
                }

                // This check covers every box except mdat, which is checked in its own case with a
                // message naming the media data box.
                if (fields.Type != BoxType.MediaDataType && fields.BoxSize > maxMediaDataSize)
                {
                    throw new GeneralMediaException(
                        $"Box size: {fields.BoxSize} for box type 0x{fields.Type:X} is too large. " +
                        $"Limit is {maxMediaDataSize} bytes");
                }

                // Payload length after the header. For example, BoxSize 1000 with an 8-byte header
                // leaves 992 bytes.
                var remainingBytes = fields.BoxSize - fields.FieldsSize;

                log.Trace($"Deserialize {fields.Type} {fields.BoxSize} bytes");

                switch (fields.Type)
                {
                    // The media-type frame is built from movieBoxInfo, and no provider is created
                    // until it is set.
                    case BoxType.MovieType: // note! assumes that moov box is received before any other data
                        HandleMovieBox(MovieBox.Deserialize(remainingBytes, DataProvider));
                        break;

                    case BoxType.MediaDataType:
                        if (fields.BoxSize > maxMediaDataSize)
                        {
                            throw new GeneralMediaException(
                                $"Media data box size: {fields.BoxSize} is too large. " +
                                $"Limit is {maxMediaDataSize} bytes");
                        }

                        // The position is taken after the header was consumed, so it points at the
                        // first payload byte. A header at 100 of 8 bytes gives 108.
                        var position = currentInputPosition;
                        mediaDataBoxInfo = new MediaDataBoxInfo(
                            new MediaDataBox(position, DataProvider(remainingBytes)),
                            position);
                        break;

                    case BoxType.FreeSpaceType:
                    case BoxType.FileType:
                    case BoxType.MovieFragmentRandomAccessOffsetType:
                    case BoxType.SkipType:
                    case BoxType.UserExtensionType:
                        // Skipping reads the payload and discards it, so the position still
                        // advances.
                        SkipBytes(remainingBytes);
                        break;

                    case BoxType.MovieFragmentType:
                        // The header has already been consumed, so subtracting its size gives the
                        // box's start offset. With the position at 500 after an 8-byte header,
                        // this yields 492.
                        var movieFragmentPosition = currentInputPosition - fields.FieldsSize;
                        var bytes = DataProvider(remainingBytes).ToByteArraySpan();
                        movieFragmentBoxInfo = new MovieFragmentBoxInfo(MovieFragmentBox.Deserialize(bytes), movieFragmentPosition);
                        break;

                    default:
                        // Any box type not listed above ends parsing with an exception rather than
                        // being skipped.
                        throw new GeneralMediaException($"Unexpected box type: 0x{fields.Type:X}");
                }

                // Runs after every box. It does nothing until both movie and media data info are
                // present.
                UpdateNextMediaFrameProvider();
            }
        }


        private void SkipBytes(ulong dataSize) => DataProvider(dataSize);


        private void HandleMovieBox(MovieBox movieBox)
        {
            movieBoxInfo = movieBox.CreateMovieInfoBox(targetFourCCs);
            log.Info(movieBoxInfo.VideoTypeConversionInformation.VideoInformation);
        }


        private void UpdateNextMediaFrameProvider()
        {
            // A fragment is optional here, and movieFragmentBoxInfo may be null when passed on.
            if (movieBoxInfo == null || mediaDataBoxInfo == null)
                return;

            var frameProvider = new SampleDataSetProvider(movieBoxInfo, movieFragmentBoxInfo, mediaDataBoxInfo, sampleDataSet);
            sampleDataSet = frameProvider.GetSampleDataSet();
        }
    }
}
