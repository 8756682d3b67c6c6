/*
 * Checks each media-type frame in a filter chain against one accepted video encoding and a list of
 * accepted audio encodings, and passes frames on to the next filter. Output must be set once
 * before Start, which passes Start on to it, and Stop is forwarded the same way. Write asks the
 * media type service to describe a MediaType frame and throws GeneralMediaException on a mismatch,
 * in which case that frame is not forwarded. Frames of other major formats go straight through
 * unchanged.
 */
using System;

using Telvonex.MediaStreaming.MediaExceptions;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;

using System.Collections.Generic;
using System.Linq;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Verifies that both audio and video matches the request from the application.
    /// </summary>
    public class MediaFormatVerifier : IWriteFilter<MediaFrame>
    {
        private IWriteFilter<MediaFrame> output;
        private readonly VideoEncoding acceptedVideo;

        private readonly List<AudioEncoding> acceptedAudio;
        /// <summary>
        /// Obtained from ObjectProvider when the instance is created; it turns a MediaType frame
        /// into the video and audio descriptions that Write checks.
        /// </summary>
        private readonly ITelvonexMediaTypeService telvonexMediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();

        public MediaFormatVerifier(VideoEncoding acceptedVideo, IEnumerable<AudioEncoding> acceptedAudio)
        {
            Parameter.RequiresNotNull(acceptedAudio);
            // An empty list is refused, which also keeps the unseeded Aggregate call below from
            // throwing on an empty sequence.
            Parameter.Requires(acceptedAudio.Any(), "The list of accepted audio encodings must contain at least one element.");

            this.acceptedVideo = acceptedVideo;
            this.acceptedAudio = acceptedAudio.ToList();

            Log.Debug("Accepted video: {0}", VideoEncodingConverter.ToText(acceptedVideo));
            IEnumerable<string> strings = this.acceptedAudio.Select(AudioEncodingConverter.ToText);
            Log.Debug("Accepted audio: {0}", strings.Aggregate((sentence, next) => sentence + ", " + next));
        }

        public MediaFormatVerifier(VideoEncoding acceptedVideo, AudioEncoding acceptedAudio)
            : this(acceptedVideo, new List<AudioEncoding> { acceptedAudio }) { }

        public IWriteFilter<MediaFrame> Output
        {
            get => this.output;

            // Once the output holds a non-null filter, any further assignment throws, even one
            // with the same filter.
            set
            {
                if (this.output != null)
                {
                    throw new InvalidOperationException("Output filter already set.");
                }

                this.output = value;
            }
        }

        public void Start()
        {
            if (this.output == null)
            {
                throw new InvalidOperationException("Missing output filter.");
            }

            Log.Debug("Start");
            this.output.Start();
        }

        public void Stop()
        {
            Log.Debug("Stop");
            this.output.Stop();
        }

        /// <summary>
        /// Checks any <see cref="MediaTypeFrame" />s that pass though. All other data is sent unchanged.
        /// </summary>
        /// <param name="mediaItem">The data to write.</param>
        public void Write(MediaFrame mediaItem)
        {
            Parameter.RequiresNotNull(mediaItem);

            // Only MediaType frames are inspected; a missing video or audio description skips that
            // check, and a failed check throws before the frame reaches the output.
            if (mediaItem.MajorFormat == MajorFormat.MediaType)
            {
                var mediaInformation = this.telvonexMediaTypeService.GetMediaInformation(mediaItem);
                if (mediaInformation.Video != null)
                {
                    this.VerifyVideoFormat(mediaInformation.Video.VideoEncoding);
                }

                if (mediaInformation.Audio != null)
                {
                    this.VerifyAudioFormat(mediaInformation.Audio.AudioEncoding);
                }

                Log.Debug("Finished verifying MediaTypeFrame");
            }

            this.output.Write(mediaItem);
        }

        /// <summary>
        /// Includes the output filter's own info, so Output must be set before this is called.
        /// </summary>
        public FilterInfo GetFilterInfo() => new FilterInfo(
            "MediaFormatVerifier",
            this.GetHashCode(),
            new Dictionary<string, string>
            {
                { "acceptedVideo", $"{this.acceptedVideo}" },
                { "acceptedAudio", string.Join(", ", this.acceptedAudio) }
            },
            new FilterInfo[] { this.Output.GetFilterInfo() });

        private void VerifyVideoFormat(VideoEncoding videoEncoding)
        {
            // Rules by accepted value: None demands that the frame report no video, Unknown
            // accepts any encoding except None, and a concrete codec must match exactly. For
            // example, accepted H264 with Mpeg4 found throws.
            switch (this.acceptedVideo)
            {
                case VideoEncoding.None:
                    if (videoEncoding != VideoEncoding.None)
                    {
                        throw new GeneralMediaException("Expected no video. Found: " + VideoEncodingConverter.ToText(videoEncoding));
                    }

                    break;
                case VideoEncoding.Unknown:
                    if (videoEncoding == VideoEncoding.None)
                    {
                        throw new GeneralMediaException("No video found as expected.");
                    }

                    break;
                case VideoEncoding.Mjpeg: case VideoEncoding.Mpeg4: case VideoEncoding.H264: case VideoEncoding.H265: case VideoEncoding.Av1:
                    if (videoEncoding != this.acceptedVideo)
                    {
                        throw new GeneralMediaException("Expected video encoding " +
                            VideoEncodingConverter.ToText(this.acceptedVideo) + ". Found: " +
                            VideoEncodingConverter.ToText(videoEncoding));
                    }

                    break;
                // Any other accepted value is reported through Asserter as a failure.
                default:
                    throw Asserter.FailException($"Invalid video encoding: {acceptedVideo}");
            }
        }

        private void VerifyAudioFormat(AudioEncoding audioEncoding)
        {
            // A membership test against the list built in the constructor; duplicates in that list
            // have no effect.
            if (!this.acceptedAudio.Contains(audioEncoding))
            {
                throw new GeneralMediaException("Unexpected audio encoding found: " +
                    AudioEncodingConverter.ToText(audioEncoding) + ".");
            }
        }
    }
}
