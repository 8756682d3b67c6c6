/*
 * Holds back media frames at the start of a stream until a full set of media types can be formed,
 * then emits one media-type frame, an optional video-info frame carrying transformation matrices,
 * and the held frames in arrival order; after that, frames pass straight through. Write forwards a
 * media-type frame that arrives from upstream and marks the types as written; any other frame goes
 * to TryWriteMediaTypes, which buffers it and tries to assemble the types. For streams with video,
 * the first buffered video frame is parsed for in-band H.264/H.265 parameter sets or an AV1
 * sequence header. A media type built from that data replaces the provider's type. Start must run
 * before Write because Start creates the buffer.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.Codecs.H264;
using Telvonex.MediaStreaming.Codecs.H265;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.RtspClient.Rtp;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Telvonex.MediaStreaming
{
  /// <summary>
  /// Buffers frames until all media types are available, then writes a media type frame,
  /// the video transformation info and the buffered frames, and passes on the rest of the frames.
  /// </summary>
  internal class InitializationDataWriter : IWriteFilter<MediaFrame>
  {
    private readonly ITelvonexMediaTypeService telvonexMediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();
    /// <summary>
    /// Each tuple pairs a major format with a factory. The factory is invoked on every attempt, so
    /// a provider's media type is read again for each incoming frame until all types are available.
    /// </summary>
    private readonly IReadOnlyList<Tuple<MajorFormat, Func<ITelvonexMediaTypeProvider>>> mediaTypeProviders;
    private readonly TransformationMatrix transformSensorToVideo;
    private readonly TransformationMatrix transformMetadataToVideo;
    private readonly bool hasVideo;
    private readonly IObuElementService obuElementService;

    private List<MediaFrame> bufferedMediaFrames;
    private IWriteFilter<MediaFrame> output;
    private bool mediaTypesWritten;

    /// <summary>
    /// With a sensor matrix, the sensor-to-video transform uses it and the metadata transform uses
    /// transformationMatrix. Without one, both transforms use transformationMatrix, and if that is
    /// also null, no video-info frame is written.
    /// </summary>
    public InitializationDataWriter(IReadOnlyList<Tuple<MajorFormat, Func<ITelvonexMediaTypeProvider>>> mediaTypeProviders, TransformationMatrix transformationMatrix, TransformationMatrix sensorTransformationMatrix, IObuElementService obuElementService)
    {
      Parameter.RequiresNotNull(mediaTypeProviders);
      this.mediaTypeProviders = mediaTypeProviders;
      this.obuElementService = obuElementService;
      hasVideo = mediaTypeProviders.Any(mt => mt.Item1 == MajorFormat.Video);

      // Sensor transform
      if (sensorTransformationMatrix != null)
      {
        transformSensorToVideo = sensorTransformationMatrix;
        transformMetadataToVideo = transformationMatrix;
      }
      else
      { // Camera transform
        transformSensorToVideo = transformationMatrix;
        transformMetadataToVideo = transformationMatrix;
      }
    }

    public IWriteFilter<MediaFrame> Output
    {
      get => output;
      set
      {
        if (output != null)
        {
          throw new InvalidOperationException("Output already set");
        }

        output = value;
      }
    }

    /// <summary>
    /// The buffer is created here, so a Write before Start reaches a null list in
    /// TryWriteMediaTypes and throws a NullReferenceException.
    /// </summary>
    public void Start()
    {
      Log.Debug("Start");
      if (output == null)
      {
        throw new InvalidOperationException("Missing output filter.");
      }

      if (!mediaTypeProviders.Any())
      {
        throw new InvalidOperationException("Missing media types.");
      }

      bufferedMediaFrames = new List<MediaFrame>();
    }

    public void Stop()
    {
      Log.Debug("Stop");
    }

    /// <summary>
    /// Once mediaTypesWritten is true, every later frame, including further media-type frames, is
    /// forwarded unchanged.
    /// </summary>
    public void Write(MediaFrame mediaItem)
    {
      if (!mediaTypesWritten)
      {
        if (mediaItem.MajorFormat == MajorFormat.MediaType)
        {
          output.Write(mediaItem);
          mediaTypesWritten = true;
        }
        else if (TryWriteMediaTypes(mediaItem))
        {
          mediaTypesWritten = true;
        }
      }
      else
      {
        output.Write(mediaItem);
      }
    }

    public FilterInfo GetFilterInfo()
    {
      return new FilterInfo(@"InitializationDataWriter",
                            GetHashCode(),
                            new Dictionary<string, string>
                            {
                              { "transformSensorToVideo", transformSensorToVideo?.MatrixText ?? "" },
                              { "transformMetadataToVideo", transformMetadataToVideo?.MatrixText ?? "" }
                            },
                            this.Output.GetFilterInfo());
    }

    /// <summary>
    /// The frame is added to the buffer before any check, so it is included in the flush on the
    /// call that succeeds. Example: with audio and video providers, two audio frames each return
    /// false because no video frame is buffered yet. When a video frame arrives, it is parsed and,
    /// once all types are non-null, all three frames are written in order.
    /// </summary>
    private bool TryWriteMediaTypes(MediaFrame mediaFrame)
    {
      var telvonexMediaTypes = mediaTypeProviders.Select(provider => provider.Item2().MediaType).ToList();

      // Buffer all frames until media types are available.
      bufferedMediaFrames.Add(mediaFrame);

      // Video in-band
      if (this.hasVideo)
      {
        // Have some video
        var videoWithInBandConfigurationData = this.bufferedMediaFrames.FirstOrDefault(f => f.MajorFormat == MajorFormat.Video);
        // The first buffered video frame is always used, not the current one. If parsing fails,
        // each later attempt reparses the same frame and falls back to the provider's type.
        if (videoWithInBandConfigurationData == null)
        {
          // no video with in band config
          return false;
        }

        var videoMediaTypeContainer = mediaTypeProviders.Where(p => p.Item1 == MajorFormat.Video).Select(provider => provider.Item2()).First();
        if (TryGetInBandVideoType(videoMediaTypeContainer, videoWithInBandConfigurationData, out var newTelvonexMediaType))
        {
          // Removal matches by equality, and the new type is appended at the end, so the order can
          // change. For example, [video, audio] becomes [audio, newVideo].
          telvonexMediaTypes.Remove(videoMediaTypeContainer.MediaType);
          telvonexMediaTypes.Add(newTelvonexMediaType);
          Log.Debug($"Replaced configuration data with {Private.VideoMediaTypeService.GetVideoInformation(newTelvonexMediaType)}");
        }
      }

      // A null type means a provider cannot describe its stream yet. The method returns false and
      // frames keep accumulating until every provider yields a type.
      if (telvonexMediaTypes.Any(mt => mt == null))
      {
        return false;
      }

      foreach (var telvonexMediaType in telvonexMediaTypes)
      {
        LogMediaInformation(telvonexMediaType);
      }

      // The order is required: the media-type frame first, then the video-info frame, then the
      // buffered frames, so downstream filters see the types before any data.
      var mediaFrameOut = this.telvonexMediaTypeService.CreateMediaTypeFrame(telvonexMediaTypes);
      output.Write(mediaFrameOut);

      WriteVideoTransformationMatrix();

      WriteAllBufferedFrames();

      return true;
    }

    /// <summary>
    /// Only MediaException is caught and turned into a false result. Other exceptions propagate to
    /// Write. A FourCC without a matching case also yields false with a null type.
    /// </summary>
    private bool TryGetInBandVideoType(ITelvonexMediaTypeProvider videoMediaTypeContainer, MediaFrame mediaFrame, out TelvonexMediaType newTelvonexMediaType)
    {
      // If the creation of a media type fails with a media exception we ignore it and go on without it.
      try
      {
        switch (videoMediaTypeContainer.FourCC)
        {
          case FourCC.Avc1:
          case FourCC.H264:
            {
              // The prefix format is chosen from the FourCC, so one NAL splitter serves both the
              // Avc1/H264 and Hvc1/Hevc variants.
              var nalUnitPrefix = NalUnitPrefixService.GetNalUnitPrefixFormat(videoMediaTypeContainer.FourCC);
              // Only SPS and PPS units are kept. Slices and other NAL units in the same frame are
              // discarded before the type is built.
              var parameterSets = NalUnitPrefixService.GetNalUnits(mediaFrame.Data, nalUnitPrefix).Where(IsH264ParameterSet).ToList();
              newTelvonexMediaType = Private.VideoMediaTypeService.CreateH264VideoType(parameterSets, videoMediaTypeContainer.FrameRate, videoMediaTypeContainer.FourCC);
              return true;
            }
          case FourCC.Hvc1:
          case FourCC.Hevc:
            {
              var nalUnitPrefix = NalUnitPrefixService.GetNalUnitPrefixFormat(videoMediaTypeContainer.FourCC);
              // For H.265, VPS, SPS and PPS units are all kept, as filtered by IsH265ParameterSet.
              var parameterSets = NalUnitPrefixService.GetNalUnits(mediaFrame.Data, nalUnitPrefix).Where(IsH265ParameterSet).ToList();
              newTelvonexMediaType = Private.VideoMediaTypeService.CreateH265VideoType(parameterSets, videoMediaTypeContainer.FrameRate, videoMediaTypeContainer.FourCC);
              return true;
            }
          case FourCC.AV01:
            {
              var elements = this.obuElementService.GetObuElements(mediaFrame.Data);
              // Only the first sequence-header OBU in the frame is used. A frame without one
              // cannot describe the stream and throws.
              var sequenceHeaderObu = elements.FirstOrDefault(e => e.ObuHeader.ObuType == ObuType.SequenceHeader);
              if (sequenceHeaderObu == null)
              {
                throw new GeneralMediaException("Need a sequence header to write a media type");
              }
              var reader = new BitSequenceReader(sequenceHeaderObu.Payload.ToByteArray());
              SequenceHeader sequenceHeader = this.obuElementService.DeserializeSequenceHeader(reader);
              // Width and height come from the maximum frame dimensions in the sequence header.
              // The frame rate comes from the provider.
              newTelvonexMediaType = Private.VideoMediaTypeService.CreateAv1VideoType(this.obuElementService.SerializeAv1ConfigurationData(sequenceHeader).CodecPrivate, sequenceHeader.MaxFrameWidth, sequenceHeader.MaxFrameHeight, videoMediaTypeContainer.FrameRate);
              return true;
            }
        }
      }
      catch (MediaException mex)
      {
        Log.Debug($"Failed to parse parameter sets: {mex}");
      }

      newTelvonexMediaType = null;
      return false;
    }

    private static bool IsH264ParameterSet([NotNull] DataSpan arg)
    {
      // The NAL unit type is read from the first byte of the unit, the header byte.
      var type = H264NalUnitUtility.GetNalUnitTypeFromNalUnitHeader(arg[0]);
      switch (type)
      {
        case H264NalUnitType.SEQUENCE_PARAMETER_SET:  // SPS
        case H264NalUnitType.PICTURE_PARAMETER_SET:   // PPS
          return true;
      }

      return false;
    }

    private static bool IsH265ParameterSet([NotNull] DataSpan arg)
    {
      var type = H265NalUnitUtility.GetNalUnitType(arg);
      switch (type)
      {
        case H265NalUnitType.VPS:
        case H265NalUnitType.SPS:
        case H265NalUnitType.PPS:
          return true;
      }

      return false;
    }

    /// <summary>
    /// Logs the information about the TelvonexMediaType.
    /// </summary>
    /// <param name="telvonexMediaType">Telvonex.MediaStreaming.TelvonexMediaType to be logged.</param>
    private void LogMediaInformation(TelvonexMediaType telvonexMediaType)
    {
      // Formats other than video, audio and application data are not logged.
      switch (telvonexMediaType.MajorFormat)
      {
        case MajorFormat.Video:
          Log.Info(telvonexMediaTypeService.GetVideoInformation(telvonexMediaType));
          break;

        case MajorFormat.Audio:
          Log.Info(telvonexMediaTypeService.GetAudioInformation(telvonexMediaType));
          break;

        case MajorFormat.ApplicationData:
          Log.Info("Application data");
          break;

        default:
          break;
      }
    }

    private void WriteVideoTransformationMatrix()
    {
      // Write a video info (property bag) frame after the media type.
      if (transformSensorToVideo != null)
      {
        // This is only reached when transformSensorToVideo is non-null. The metadata matrix may
        // still be null, which the null-conditional log arguments allow.
        var videoInfo = new VideoInfo(
          transformSensorToVideo, // Sensor to frame transform matrix
          transformMetadataToVideo); // Metadata to frame transform matrix

        Log.Debug("Transformation matrix: {0} {1}",
                  videoInfo.TransformSensorToVideo?.MatrixText,
                  videoInfo.TransformMetadataToVideo?.MatrixText);

        var mediaFrameOut = MediaFrame.CreateVideoInfoFrame(videoInfo);
        output.Write(mediaFrameOut);
      }
    }

    private void WriteAllBufferedFrames()
    {
      foreach (var bufferedMediaFrame in bufferedMediaFrames)
      {
        output.Write(bufferedMediaFrame);
      }

      // Clearing the buffer releases the held frames. After this, Write forwards frames directly,
      // so nothing is buffered again.
      bufferedMediaFrames.Clear();
    }
  }
}
