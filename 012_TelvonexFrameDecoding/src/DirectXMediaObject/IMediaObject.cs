using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Reflection;
using Telvonex.FrameDecoding.DirectXMediaObject.Flags;

namespace Telvonex.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// Native interface for IMediaObject used to process media streams.
    /// </summary>
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("D8AD0F58-5494-4102-97C5-EC798E59BCF4")]
    [Obfuscation(Exclude = true)]
    public interface IMediaObject
    {
        /// <summary>
        /// Gets the count of input and output streams supported by the media object.
        /// </summary>
        /// <param name="inputStreams">Returned input stream count</param>
        /// <param name="outputStreams">Returned output stream count</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetStreamCount(out int inputStreams, out int outputStreams);

        /// <summary>
        /// Gets information about an input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream to query</param>
        /// <param name="inputStreamInfoType">Returned input stream infos</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputStreamInfo(int inputStreamIndex, out DmoInputStreamInfos inputStreamInfoType);

        /// <summary>
        /// Gets information about an output stream
        /// </summary>
        /// <param name="outputStreamIndex">Index of the stream to query</param>
        /// <param name="outputStreamInfoType">Returned output stream infos</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputStreamInfo(int outputStreamIndex, out DmoOutputStreamInfos outputStreamInfoType);

        /// <summary>
        /// Gets Media type supported by an input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream to query</param>
        /// <param name="typeIndex">Index of the media type to query</param>
        /// <param name="inputType">Returned input media type</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputType(int inputStreamIndex, int typeIndex, [Out]AmMediaType inputType);

        /// <summary>
        /// Gets Media type supported by an output stream
        /// </summary>
        /// <param name="outputStreamIndex">Index of the stream to query</param>
        /// <param name="typeIndex">Index of the media type to query</param>
        /// <param name="outputType">Returned output media type</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputType(int outputStreamIndex, int typeIndex, [Out]AmMediaType outputType);

        /// <summary>
        /// Sets the media type of the input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream to set</param>
        /// <param name="inputType">Media type to set</param>
        /// <param name="setTypeFlags">Flags used to set media type</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInputType(int inputStreamIndex,[In] [MarshalAs(UnmanagedType.LPStruct)] AmMediaType inputType, DmoSetTypes setTypeFlags);

        /// <summary>
        /// Sets the media type of the output stream
        /// </summary>
        /// <param name="outputStreamIndex">Index of the stream to set</param>
        /// <param name="outputType">Media type to set</param>
        /// <param name="setTypeFlags">Flags used to set media type</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetOutputType(int outputStreamIndex,[In] [MarshalAs(UnmanagedType.LPStruct)] AmMediaType outputType, DmoSetTypes setTypeFlags);
       
        /// <summary>
        /// Gets current media type of input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream to query</param>
        /// <param name="inputType">Returned input media type</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputCurrentType(int inputStreamIndex, [Out]AmMediaType inputType);

        /// <summary>
        /// Gets current media type of output stream
        /// </summary>
        /// <param name="outputStreamIndex">Index of the stream to query</param>
        /// <param name="outputType">Returned output media type</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputCurrentType(int outputStreamIndex, [Out]AmMediaType outputType);

        /// <summary>
        /// Gets the memory requirements of the input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream</param>
        /// <param name="size">Size of the buffer</param>
        /// <param name="maxLookahead">Amount of data prior to and after the input data that the DMO reads</param>
        /// <param name="alignment">Buffer alignment</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputSizeInfo(uint inputStreamIndex, out uint size, out uint maxLookahead, out uint alignment);

        /// <summary>
        /// Gets the memory requirements of the output stream
        /// </summary>
        /// <param name="outputStreamIndex">Index of the stream</param>
        /// <param name="size">Size of the buffer</param>
        /// <param name="alignment">Buffer alignment</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetOutputSizeInfo(uint outputStreamIndex, out uint size, out uint alignment);

        /// <summary>
        /// Gets maximum latency of processing on required input
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream</param>
        /// <param name="maxLatency">Max latency time</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputMaxLatency(int inputStreamIndex, out long maxLatency);

        /// <summary>
        /// Sets maximum latency of processing on required input
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream</param>
        /// <param name="maxLatency">Max latency time</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int SetInputMaxLatency(int inputStreamIndex, long maxLatency);

        /// <summary>
        /// Discards all data queued on any input stream or pending for any output stream
        /// and sets the DMO to its initial state
        /// </summary>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Flush();

        /// <summary>
        /// Discards unprocessed input on the specified input stream and
        /// prepares the stream to accept input after a discontinuity
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Discontinuity(int inputStreamIndex);

        /// <summary>
        /// Allocates any special resources that the DMO requires for streaming
        /// </summary>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int AllocateStreamingResources();

        /// <summary>
        /// Frees any special resources that the DMO allocated
        /// </summary>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int FreeStreamingResources();

        /// <summary>
        /// Gest the input status of the specified input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream</param>
        /// <param name="inputStatusType">Input stream status</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int GetInputStatus(int inputStreamIndex, out DmoInputStatuses inputStatusType);

        /// <summary>
        /// Submits an input buffer to the specified input stream
        /// </summary>
        /// <param name="inputStreamIndex">Index of the stream</param>
        /// <param name="inputBuffer">Input media buffer</param>
        /// <param name="inputBufferType">Flags that describe the attributes of the input buffer</param>
        /// <param name="timestamp">Timestamp of the buffer</param>
        /// <param name="timelength">Duration of the buffer</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ProcessInput(int inputStreamIndex, IMediaBuffer inputBuffer, DmoInputDataBuffers inputBufferType, long timestamp, long timelength);

        /// <summary>
        /// Gets processed data or a stream change notification from a media object
        /// </summary>
        /// <param name="outputType">Output buffer behaviour</param>
        /// <param name="outputBufferCount">Output buffer capacity</param>
        /// <param name="outBufs">Processed media output buffer array</param>
        /// <param name="status">Function status</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int ProcessOutput(DmoProcessOutputs outputType, int outputBufferCount,[In][Out][MarshalAs(UnmanagedType.LPArray, SizeParamIndex=1)]  DmoOutputDataBuffer[] outBufs, out int status);

        /// <summary>
        /// Locks a media object so that other callers cannot access the DMO's methods
        /// until the caller unlocks the object or until the object calls the
        /// IMediaBuffer.ReleaseBuffer method
        /// </summary>
        /// <param name="acquireLock">Lock the media object</param>
        /// <returns>0 for success</returns>
        [MethodImpl(MethodImplOptions.PreserveSig)]
        int Lock([MarshalAs(UnmanagedType.Bool)] bool acquireLock);
    }
}
