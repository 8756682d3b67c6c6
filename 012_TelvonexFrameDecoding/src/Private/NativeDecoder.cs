/*
 * Wraps a COM DirectX Media Object video decoder so that compressed MediaFrames can be fed in and
 * decoded pictures read back as Bitmaps. The constructor creates the object from a CLSID chosen
 * for the stream's VideoInformation and can query vendor decoder interfaces on it. It then sets
 * the input and output media types and allocates the media buffers, in that order. For each frame,
 * ProcessInput copies bytes into the reused input buffer and ProcessDecoderOutput pulls output,
 * discarding it when the object allows; pictures are then read through GetCurrentImage. Dispose
 * frees the buffers, the COM references and the unmanaged picture memory.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Text;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.FrameDecoding.DirectXMediaObject.Flags;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using JetBrains.Annotations;

namespace Telvonex.FrameDecoding.Private
{
    internal class NativeDecoder : IDisposable
    {
        private const int AxH264DecQualityModeFixedLow                     = 0x0;
        /// <summary>
        /// Value passed to IAxMpegDecoder2.SetQualitySettings by SetToLowCpuUsage.
        /// </summary>
        private const int AxH264DecQualityModeAllowFrameDropping           = 0x100;
        
        private readonly ILog log = Log.Create();

        private readonly IMediaObject decoderMediaObject;
        private readonly IAxMPEGDecoder mpegDecoderInterface;
        private readonly IAxMP4Dec mpeg4DecoderInterface;
        private readonly IAxMJPGDec mjpegDecoderInterface;
        /// <summary>
        /// Fixed at construction. When true, HasImage and GetCurrentImage are allowed, and discard
        /// mode is possible if the decoder reports its output as discardable.
        /// </summary>
        private readonly bool useCurrentImageFetching;

        private MediaBuffer inputBuffer;
        private MediaBuffer outputBuffer;
        /// <summary>
        /// Unmanaged memory that GetCurrentImage allocates on first use and keeps for later
        /// pictures; DisposeUnmanagedResources frees it.
        /// </summary>
        private IntPtr pictureBuffer;
        private uint pictureBufferSize;
        private bool isDisposed;
        /// <summary>
        /// Set only in InitializeDecoder, and only in current-image mode; it stays false otherwise,
        /// so output is then always written into outputBuffer.
        /// </summary>
        private bool supportsDiscard;


        /// <summary>
        ///     Constructor for a DirectX Media Object decoder
        /// </summary>
        /// <param name="telvonexMediaTypeService">Service for analysis of media types.</param>
        /// <param name="output">Which format the output should have</param>
        /// <param name="videoMediaType">The media type for this stream.</param>
        /// <param name="useCurrentImageFetching">Whether the CurrentImage method should be used to read out decoded images.</param>
        public NativeDecoder(
            ITelvonexMediaTypeService telvonexMediaTypeService, FrameDecoderOutput output, TelvonexMediaType videoMediaType, bool useCurrentImageFetching)
        {
            VideoInformation = telvonexMediaTypeService.GetVideoInformation(videoMediaType);
            this.useCurrentImageFetching = useCurrentImageFetching;

            log.Debug("Creating decoder instance for {0}, {1}", VideoEncodingConverter.ToText(VideoInformation.VideoEncoding), VideoInformation.Resolution);

            try
            {
                Guid clsid = Utility.GetClsIdForMediaType(VideoInformation);
                Type type = Type.GetTypeFromCLSID(clsid);
                decoderMediaObject = (IMediaObject) Activator.CreateInstance(type);

                // The casts use `as`, so each interface the COM object does not implement is left
                // null. Current-image mode needs at least one of the three, because
                // GetCurrentPicture dispatches through them.
                if (useCurrentImageFetching)
                {
                    mpegDecoderInterface = decoderMediaObject as IAxMPEGDecoder;
                    mpeg4DecoderInterface = decoderMediaObject as IAxMP4Dec;
                    mjpegDecoderInterface = decoderMediaObject as IAxMJPGDec;

                    if (mpegDecoderInterface == null && mpeg4DecoderInterface == null && mjpegDecoderInterface == null)
                    {
                        throw new GeneralMediaException($"Failed to find known decoder for {clsid}");
                    }
                }

                // Order matters: InitializeDecoder sets supportsDiscard, which
                // InitializeOutputBuffer reads. DMO size queries also need the stream types set
                // before they can be answered.
                InitializeDecoder(videoMediaType, output, out AspectRatio imageAspectRatio);
                InitializeInputBuffer();
                InitializeOutputBuffer();

                ImageAspectRatio = imageAspectRatio;
            }
            catch (COMException e)
            {
                throw new GeneralMediaException($"Unable to load decoder for {VideoInformation.VideoEncoding}", e);
            }
            catch (DivideByZeroException e)
            {
                throw new GeneralMediaException($"Unable to load decoder for {VideoInformation.VideoEncoding}", e);
            }
        }

        [NotNull]
        public IMediaBuffer OutputBuffer => outputBuffer;

        [NotNull]
        public VideoInformation VideoInformation { get; }

        public AspectRatio ImageAspectRatio { get; }

        public void ProcessInput(MediaFrame mediaFrame)
        {
            FillInputBuffer(mediaFrame);

            MediaObjectUtility.ProcessDmoInput(decoderMediaObject, inputBuffer, mediaFrame);

            // Set input buffer length to 0 again
            inputBuffer.SetLength(0);
        }

        public bool DecodeMediaFrame(MediaFrame mediaFrame, out DateTime decodedTime)
        {
            ProcessInput(mediaFrame);

            return ProcessDecoderOutput(out decodedTime);
        }

        /// <summary>
        /// Returns true only when the hResult equals Utility.S_Ok; any other code that gets past
        /// the check returns false. DiscardableFramesToBitmapDecoder uses false to stop pulling and
        /// flush instead.
        /// </summary>
        public bool ProcessDecoderOutput(out DateTime decodedTime)
        {
            var outputDataBuffer = new DmoOutputDataBuffer[1];
            outputDataBuffer[0].buffer = outputBuffer;

            // In discard mode no output buffer exists: InitializeOutputBuffer skips allocating it.
            // The decoder keeps the picture internally, and GetCurrentPicture reads it.
            bool shouldUseDiscard = useCurrentImageFetching && supportsDiscard;
            if (shouldUseDiscard)
            {
                // "Empty" the outputbuffer by setting it to null. This enables discard mode in the decoder.
                outputDataBuffer[0].buffer = null;
            }

            int hResult = decoderMediaObject.ProcessOutput(shouldUseDiscard ? DmoProcessOutputs.Discard : DmoProcessOutputs.None,
                                                           outputDataBuffer.Length,
                                                           outputDataBuffer,
                                                           out _);
            Utility.ThrowExceptionForHResult(hResult, "Failed processing output");

            // The output timestamp is read as DateTime ticks in UTC. Callers compare it with the
            // requested frame times.
            decodedTime = new DateTime(outputDataBuffer[0].timestamp, DateTimeKind.Utc);

            return hResult == Utility.S_Ok;
        }

        public bool HasImage()
        {
            ThrowIfNotUseCurrentImage();

            // Only the one failure code 0x80004005 counts as "no picture". Any other result,
            // including other failures, reports an image as present.
            return GetCurrentPicture(IntPtr.Zero, out uint _) != unchecked((int) 0x80004005);
        }

        public Bitmap GetCurrentImage()
        {
            ThrowIfNotUseCurrentImage();

            // The first call passes a null buffer to learn the required size. The second call
            // fills pictureBuffer.
            Utility.ThrowExceptionForHResult(GetCurrentPicture(IntPtr.Zero, out uint size), "Failed to get size for current picture");
            if (pictureBuffer == IntPtr.Zero)
            {
                pictureBuffer = Marshal.AllocHGlobal((int) size);
                pictureBufferSize = size;
            }
            if (pictureBufferSize < size)
            {
                pictureBuffer = Marshal.ReAllocHGlobal(pictureBuffer, (IntPtr) size);
            }
            Utility.ThrowExceptionForHResult(GetCurrentPicture(pictureBuffer, out size), "Failed to get current picture");
            // Adjust to varying size of BITMAPINFOHEADER by checking the size
            BitmapInfoHeader bitmapInfoHeader = (BitmapInfoHeader) Marshal.PtrToStructure(pictureBuffer, typeof(BitmapInfoHeader));
            // Pixel data follows the header, whose own Size field gives its length; with a 40-byte
            // header, pixels start at pictureBuffer + 40.
            IntPtr headerEnd = IntPtr.Add(pictureBuffer, (int) bitmapInfoHeader.Size);

            // Stride assumes tightly packed rows. For example, 24 bits at width 640 gives 24 / 8 *
            // 640 = 1920 bytes per row.
            int stride = bitmapInfoHeader.BitCount / 8 * bitmapInfoHeader.Width;
            // The Bitmap constructor taking a scan0 pointer does not copy from headerEnd. The
            // pixels therefore stay in pictureBuffer, which the next GetCurrentImage reuses and
            // Dispose frees.
            return BitmapHelper.AdjustAspectRatioWhenNeeded(
                new Bitmap(bitmapInfoHeader.Width, bitmapInfoHeader.Height, stride,
                           bitmapInfoHeader.BitCount == 32 ? PixelFormat.Format32bppRgb : PixelFormat.Format24bppRgb, headerEnd),
                ImageAspectRatio);
        }

        public void Flush()
        {
            Utility.ThrowExceptionForHResult(decoderMediaObject.Flush(), "Failed to flush decoder");
        }

        public AmMediaType GetMatchingOutputMediaType(Guid desiredMediaSubType)
        {
            return MediaObjectUtility.GetMatchingOutputMediaType(decoderMediaObject, desiredMediaSubType);
        }

        /// <summary>
        /// Has no effect unless the COM object implements IAxMpegDecoder2. The returned hr is only
        /// logged, never checked.
        /// </summary>
        public void SetToLowCpuUsage() {
            IAxMpegDecoder2 decoder2 = decoderMediaObject as IAxMpegDecoder2;
            if (decoder2 != null) {
                int hr = decoder2.SetQualitySettings(AxH264DecQualityModeAllowFrameDropping); 
                // Releases the reference that GetIUnknownForObject added.
                Marshal.Release(Marshal.GetIUnknownForObject(decoder2));
                log.Debug("Set quality for decoder to lowest CPU usage, result {0}", hr);
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The media buffers are disposed only on an explicit Dispose. The COM object and the
        /// picture memory are released in both cases. isDisposed makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (isDisposed)
            {
                return;
            }

            if (disposing)
            {
                DisposeManagedResources();
            }
            DisposeUnmanagedResources();
            isDisposed = true;
        }

        private void DisposeManagedResources()
        {
            if (inputBuffer != null)
            {
                inputBuffer.Dispose();
                inputBuffer = null;
            }

            if (outputBuffer != null)
            {
                outputBuffer.Dispose();
                outputBuffer = null;
            }
        }

        private void DisposeUnmanagedResources()
        {
            if (mpegDecoderInterface != null)
            {
                Marshal.Release(Marshal.GetIUnknownForObject(mpegDecoderInterface));
            }
            if (mpeg4DecoderInterface != null)
            {
                Marshal.Release(Marshal.GetIUnknownForObject(mpeg4DecoderInterface));
            }
            if (mjpegDecoderInterface != null)
            {
                Marshal.Release(Marshal.GetIUnknownForObject(mjpegDecoderInterface));
            }

            // Called unconditionally, so the constructor must have created decoderMediaObject
            // before any Dispose can run.
            Marshal.ReleaseComObject(decoderMediaObject);

            if (pictureBuffer != IntPtr.Zero)
            {
                Marshal.FreeHGlobal(pictureBuffer);
                pictureBuffer = IntPtr.Zero;
            }
        }

        private void InitializeDecoder(TelvonexMediaType videoMediaType, FrameDecoderOutput output, out AspectRatio imageAspectRatio)
        {
            // Stays default unless the chosen output format carries a VideoInfoHeader2.
            imageAspectRatio = default;

            mpegDecoderInterface?.RGBMirror(true);
            mpeg4DecoderInterface?.RGBMirror(true);
            mjpegDecoderInterface?.RGBMirror(true);

            Utility.ThrowExceptionForHResult(decoderMediaObject.GetOutputStreamInfo(0, out DmoOutputStreamInfos streamInfo), "Could not get output stream info");

            // Outside current-image mode, output is never discarded, whatever the decoder reports.
            if (useCurrentImageFetching)
            {
                supportsDiscard = (streamInfo & DmoOutputStreamInfos.Discardable) != 0;
            }

            // The input type comes from the serialized data in the stream's media type; see
            // ConvertToAmMediaType for the byte layout.
            using (AmMediaType inputMediaType = ConvertToAmMediaType(videoMediaType.Data))
            {
                Utility.ThrowExceptionForHResult(decoderMediaObject.SetInputType(0, inputMediaType, DmoSetTypes.None),
                                                 "Could not set decoder input type");
                using (AmMediaType outputMediaType = MediaObjectUtility.GetMatchingOutputMediaType(decoderMediaObject, GetOutputMediaSubtype(output)))
                {
                    if (outputMediaType.formatType == MediaSubtypes.VideoInfoHeader2)
                    {
                        var videoInfo2 = (VideoInfoHeader2) Marshal.PtrToStructure(outputMediaType.formatPointer, typeof(VideoInfoHeader2));
                        // A negative biHeight marks a top-down DIB in the standard bitmap header.
                        // Heights that are already negative are left as they are.
                        if (videoInfo2.BitmapInfo.Height > 0)
                        {
                            videoInfo2.BitmapInfo.Height = -videoInfo2.BitmapInfo.Height;
                        }

                        // Writes the changed header back into the format block, so that
                        // SetOutputType receives the top-down height.
                        Marshal.StructureToPtr(videoInfo2, outputMediaType.formatPointer, fDeleteOld: true);

                        imageAspectRatio = new AspectRatio(videoInfo2.PictureAspectRatioX, videoInfo2.PictureAspectRatioY).Abbreviate();
                    }
                    // Runs whether or not the VideoInfoHeader2 adjustment was applied.
                    Utility.ThrowExceptionForHResult(decoderMediaObject.SetOutputType(0, outputMediaType, DmoSetTypes.None), "Could not set decoder output type");
                }
            }
        }

        private void InitializeInputBuffer()
        {
            // The buffer gets the decoder's minimum input size. FillInputBuffer rejects any frame
            // larger than the buffer's maximum length.
            Utility.ThrowExceptionForHResult(decoderMediaObject.GetInputSizeInfo(0, out uint min, out _, out _), "Failed to allocate input buffer");
            log.Debug($"Minimum input buffer size: {min}");
            inputBuffer = new MediaBuffer(min);
        }

        private void InitializeOutputBuffer()
        {
            // An output buffer is needed only when ProcessDecoderOutput cannot use discard mode.
            if (!useCurrentImageFetching || !supportsDiscard)
            {
                Utility.ThrowExceptionForHResult(decoderMediaObject.GetOutputSizeInfo(0, out uint min, out _), "Failed to allocate output buffer");
                log.Debug($"Minimum output buffer size: {min}");
                outputBuffer = new MediaBuffer(min);
            }
        }

        private void FillInputBuffer(MediaFrame mediaFrame)
        {
            // The whole frame is copied in one piece; frames are never split across several input
            // buffers.
            byte[] data = mediaFrame.GetData();

            inputBuffer.GetMaxLength(out uint maxLength);
            if (maxLength < data.Length)
            {
                throw new GeneralMediaException("Buffer size too small");
            }

            Utility.ThrowExceptionForHResult(inputBuffer.GetBufferAndLength(out IntPtr targetPointer, out uint bufferLength), "Failed getting input status");
            Asserter.Requires(bufferLength == 0, "Buffer already contains data");

            // The length is set before the copy, into the pointer obtained from the same buffer.
            inputBuffer.SetLength((uint) data.Length);
            Marshal.Copy(data, 0, targetPointer, data.Length);
        }

        /// <summary>
        /// If the object implements more than one interface, the MPEG interface takes precedence,
        /// then MPEG-4, then MJPEG.
        /// </summary>
        private int GetCurrentPicture(IntPtr buffer, out uint size)
        {
            if (mpegDecoderInterface != null)
            {
                return mpegDecoderInterface.GetCurrentPicture(buffer, out size);
            }
            if (mpeg4DecoderInterface != null)
            {
                return mpeg4DecoderInterface.GetCurrentPicture(buffer, out size);
            }
            if (mjpegDecoderInterface != null)
            {
                return mjpegDecoderInterface.GetCurrentPicture(buffer, out size);
            }
            throw new InvalidOperationException("Cannot get picture without a valid decoder interface");
        }

        private void ThrowIfNotUseCurrentImage([CallerMemberName] string callerName = "")
        {
            if (!useCurrentImageFetching)
            {
                Asserter.Fail($"Cannot use {nameof(NativeDecoder)}.{callerName} in current mode");
            }
        }

        private void ThrowIfUseCurrentImage([CallerMemberName] string callerName = "")
        {
            if (useCurrentImageFetching)
            {
                Asserter.Fail($"Cannot use {nameof(NativeDecoder)}.{callerName} in current mode");
            }
        }

        /// <summary>
        /// Only Rgb32 and Rgb24 map to a media subtype; any other value fails through Asserter.
        /// </summary>
        private static Guid GetOutputMediaSubtype(FrameDecoderOutput output)
        {
            switch (output)
            {
                case FrameDecoderOutput.Rgb32:
                    return MediaSubtypes.Rgb32;
                case FrameDecoderOutput.Rgb24:
                    return MediaSubtypes.Rgb24;
                default:
                    throw Asserter.FailException(Txt.I($"Unknown decoding output: {output}"));
            }
        }

        /// <summary>
        /// Expected layout: 16-byte major type GUID, 16-byte subtype GUID, Int32 fixed-size flag,
        /// Int32 temporal flag, Int32 sample size, 16-byte format type GUID, Int32 format size,
        /// then that many format bytes. The header takes 64 bytes, so a format size of 88 makes 152
        /// bytes in total.
        /// </summary>
        private static AmMediaType ConvertToAmMediaType(IReadOnlyList<byte> videoMediaTypeData)
        {
            var mediaType = new AmMediaType();
            using (MemoryStream ms = new MemoryStream(videoMediaTypeData.ToArray()))
            using (BinaryReader reader = new BinaryReader(ms))
            {
                mediaType.majorType = new Guid(reader.ReadBytes(16));
                mediaType.subType = new Guid(reader.ReadBytes(16));
                // Any positive value counts as true; zero and negative values count as false.
                mediaType.fixedSizeSamples = reader.ReadInt32() > 0;
                mediaType.temporalCompression = reader.ReadInt32() > 0;
                mediaType.sampleSize = reader.ReadInt32();
                mediaType.formatType = new Guid(reader.ReadBytes(16));
                mediaType.unknownPointer = IntPtr.Zero;
                mediaType.formatSize = reader.ReadInt32();
                // With a format size of 0 or less, no format block is allocated or read.
                if (mediaType.formatSize > 0)
                {
                    // The block comes from CoTaskMem and belongs to the returned AmMediaType,
                    // which InitializeDecoder disposes through its using blocks.
                    mediaType.formatPointer = Marshal.AllocCoTaskMem(mediaType.formatSize);
                    Marshal.Copy(reader.ReadBytes(mediaType.formatSize), 0, mediaType.formatPointer, mediaType.formatSize);
                }
            }

            return mediaType;
        }
    }

    /// <summary>
    /// COM interface queried from the decoder object by this GUID. NativeDecoder calls only its
    /// GetCurrentPicture and RGBMirror. In COM interop the declaration order must match the native
    /// vtable, so members cannot be reordered or removed.
    /// </summary>
    [ComImport, Guid("7404c99f-5b2b-42c2-951b-73d09fb66fba")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [SuppressUnmanagedCodeSecurity]
    [Obfuscation(Exclude = true)]
    internal interface IAxMJPGDec
    {
        /// <summary>
        /// PreserveSig makes each method return its raw HRESULT instead of throwing, so callers
        /// such as GetCurrentImage check the codes themselves.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetAllParameters(out uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetAllParameters(out uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDeinterlaceFlags(out uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetDeinterlaceFlags(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetDeinterlaceFlagsProps(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDecodeFlags(out uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetDecodeFlags(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetDecodeFlagsProps(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetDeblock(out uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetDeblock(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetDeblockProps(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetQualitySettings(out uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetQualitySettings(uint decParams);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetQualitySettingsProps(uint decParams);
        /// <summary>
        /// A call with IntPtr.Zero reports the required size in size; a call with a buffer of that
        /// size copies in the bitmap header followed by the pixel data.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetCurrentPicture(IntPtr buffer, out uint size);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetUserData(IntPtr buffer, out uint size);
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetCallback();
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int RGBMirror(bool mirror);
    }

}
