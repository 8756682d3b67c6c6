/*
 * Turns a stream of media frames into an MP4 file written through a DataSpan output filter. Start
 * writes the file type box and an mdat header whose size is ulong.MaxValue. Frames then pass
 * through a decode-order buffer and a movie box builder, which returns the bytes to append, while
 * byteOffset counts everything written. On an end-of-stream frame or on Stop, the remaining frames
 * are flushed and the movie box is appended after the media data. The position callback then moves
 * the output back so the mdat header can be rewritten with its real size.
 */
namespace Telvonex.MediaStreaming.Containers.Mp4;

using System;
using System.Collections.Generic;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;

public class Mp4FileWriter : IWriteFilter<MediaFrame>
{
    private readonly IMp4Service mp4Service;

    /// <summary>
    /// Called with an absolute byte position to move the output back to the mdat header; finalizing
    /// depends on it.
    /// </summary>
    private readonly Action<ulong>? setOutputStreamPosition;

    private readonly MovieBoxBuilder headerBuilder;

    private readonly DecodeOrderBuffer decodeOrderBuffer;

    private IWriteFilter<DataSpan>? output;

    /// <summary>
    /// Offset of the mdat header, captured right after the file type box is written.
    /// </summary>
    private ulong mdatStartPosition;

    /// <summary>
    /// Counts the bytes passed to the output through WriteDataSpan; the rewritten mdat header is
    /// written directly and is not counted, since it overwrites earlier bytes.
    /// </summary>
    private ulong byteOffset;

    /// <summary>
    /// Set only after finalizing completes, so an end-of-stream frame followed by Stop writes the
    /// movie box once.
    /// </summary>
    private bool finalized;

    public Mp4FileWriter(Action<ulong> setOutputStreamPosition)
        : this(ObjectProvider.GetTelvonexMediaTypeService(), ObjectProvider.GetMp4Service())
    {
        this.setOutputStreamPosition = setOutputStreamPosition;
        this.headerBuilder = new MovieBoxBuilder();
    }

    private Mp4FileWriter(ITelvonexMediaTypeService telvonexMediaTypeService, IMp4Service mp4Service)
    {
        this.mp4Service = mp4Service;
        this.decodeOrderBuffer = new DecodeOrderBuffer(telvonexMediaTypeService);
    }

    public IWriteFilter<DataSpan> Output
    {
        get => this.output!;
        set
        {
            // The output can be attached only once; a second assignment throws
            // InvalidOperationException.
            if (this.output != null)
            {
                throw new InvalidOperationException("Output filter already set.");
            }

            this.output = value;
        }
    }

    public void Start()
    {
        // Resetting the offset and flag makes each Start begin the file at position 0.
        this.byteOffset = 0;
        this.finalized = false;
        this.headerBuilder.Start();
        // The output is started before the first box is written to it.
        this.output!.Start();

        this.WriteBox(this.mp4Service.CreateFileTypeBox());
        this.WriteInitialMdatHeader();
    }

    public void Stop()
    {
        // Failures while finalizing are logged rather than rethrown, so the output is still
        // stopped.
        try
        {
            this.FinalizeMp4File();
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            Log.Error($"Failed to finalize MP4 file: {exception}");
        }

        this.output!.Stop();
    }

    public void Write(MediaFrame mediaItem)
    {
        switch (mediaItem.MajorFormat)
        {
            case MajorFormat.Video:
            case MajorFormat.Audio:
            case MajorFormat.MediaType:
                // Frames are written only when the buffer releases them, so one Add can lead to
                // zero or several writes.
                this.decodeOrderBuffer.Add(mediaItem);
                this.WriteAvailableFrames();
                break;
            case MajorFormat.EndOfStream:
                this.FinalizeMp4File();
                break;
            // Configuration, stream info and any other frame kinds are ignored.
            case MajorFormat.Configuration:
            case MajorFormat.StreamInfo:
            default:
                break;
        }
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo(nameof(Mp4FileWriter), this.GetHashCode(), new Dictionary<string, string>(), this.Output.GetFilterInfo());
    }

    private void WriteAvailableFrames()
    {
        while (this.decodeOrderBuffer.TryPop(out var totalOffset, out var mediaFrame))
        {
            switch (mediaFrame.MajorFormat)
            {
                case MajorFormat.Video:
                    // Video frames get both the buffer's offset and the current file offset, while
                    // audio frames get only the file offset; media type frames only update the
                    // builder and write nothing.
                    this.WriteDataSpan(this.headerBuilder.WriteVideoFrame(mediaFrame, totalOffset, this.byteOffset));
                    break;
                case MajorFormat.Audio:
                    if (!this.headerBuilder.IgnoreAudio)
                    {
                        this.WriteDataSpan(this.headerBuilder.WriteAudioFrame(mediaFrame, this.byteOffset));
                    }

                    break;
                case MajorFormat.MediaType:
                    this.headerBuilder.WriteMediaType(mediaFrame);
                    break;
            }
        }
    }

    private void WriteInitialMdatHeader()
    {
        this.mdatStartPosition = this.byteOffset;

        // ulong.MaxValue marks the size as unknown until FinalizeMp4File rewrites it.
        var mdatBoxWithUnknownSize = new BaseBoxFields(ulong.MaxValue, BoxType.MediaDataType);
        var mdatHeader = mdatBoxWithUnknownSize.Serialize();
        this.WriteDataSpan(mdatHeader);
    }

    private void FinalizeMp4File()
    {
        if (this.finalized)
        {
            return;
        }

        // Flushing releases the frames the buffer still holds, so they land inside mdat before the
        // movie box is built.
        this.decodeOrderBuffer.Flush();
        this.WriteAvailableFrames();

        var movieBox = this.headerBuilder.GetMovieBox();
        // Measured before the movie box is appended, so it covers the mdat header plus frame data
        // only; with the header at offset 32 and byteOffset at 1,032, the length is 1,000.
        var mdatLength = this.byteOffset - this.mdatStartPosition;
        this.WriteBox(movieBox);

        this.WriteNewMdatHeader(mdatLength);

        this.finalized = true;
    }

    private void WriteNewMdatHeader(ulong mdatLength)
    {
        // Moves the output back to mdatStartPosition, so the new header is written over the
        // placeholder there.
        this.SetOutputStreamPosition(this.mdatStartPosition);

        var mdatBoxWithCorrectSize = new BaseBoxFields(mdatLength, BoxType.MediaDataType);
        this.output!.Write(mdatBoxWithCorrectSize.Serialize());
    }

    private void SetOutputStreamPosition(ulong position)
    {
        Asserter.Requires(this.setOutputStreamPosition != null);

        try
        {
            this.setOutputStreamPosition!(position);
        }
        catch (Exception exception) when (exception.IsNotFatal())
        {
            // Non-fatal callback errors are wrapped in GeneralMediaException; Stop logs it, but an
            // end-of-stream Write passes it on to the caller.
            throw new GeneralMediaException("Could not set output stream position.", exception);
        }
    }

    private void WriteBox(BaseBox box)
    {
        var serializedBox = box.Serialize();
        this.WriteDataSpan(serializedBox);
    }

    private void WriteDataSpan(DataSpan data)
    {
        this.output!.Write(data);
        this.byteOffset += data.Length;
    }
}
