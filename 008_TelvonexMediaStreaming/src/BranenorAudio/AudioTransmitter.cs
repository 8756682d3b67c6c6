using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.BranenorAudio.Http;
using System.Collections.Generic;
using System.Threading;

namespace Telvonex.MediaStreaming.BranenorAudio;

/// <summary>
/// An Telvonex network audio device has a IO section (N16..N18) on the rear for external audio. This interface enables
/// applications to connect their audio sources to the line input of the device. The interface class is used to
/// stream in to devices with external audio I/O.
/// </summary>
public class AudioTransmitter : IWriteFilter<MediaFrame>
{
    /// <summary>
    /// Shared by all instances and resolved once when the type is first used.
    /// </summary>
    private static readonly ITelvonexMediaTypeService TelvonexMediaTypeService = ObjectProvider.GetTelvonexMediaTypeService();

    private readonly ConnectionBehavior connectionBehavior;
    private readonly IBranenorTransmitHttpClientService httpClientService;

    private IExtendedDataChannel? channel;
    /// <summary>
    /// Created in Start and reused for each write; every write pushes the deadline out again.
    /// </summary>
    private CancellationTokenSource? transmitCancellationSource;

    public AudioTransmitter(ConnectionBehavior connectionBehavior) : this(connectionBehavior, TypeResolver.Resolve<IBranenorTransmitHttpClientService>())
    { }

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="connectionBehavior">Connection parameters and behaviors (eg. timeouts).</param>
    /// <param name="httpClientService">Instance of the httpClientService that users do not need to be accessibble.</param>
    internal AudioTransmitter(ConnectionBehavior connectionBehavior, IBranenorTransmitHttpClientService httpClientService)
    {
        Parameter.RequiresNotNull(connectionBehavior);
        Parameter.RequiresNotNull(httpClientService);

        this.connectionBehavior = connectionBehavior;
        this.httpClientService = httpClientService;
    }

    /// <summary>
    /// Start must be called before Write: Write dereferences channel and the cancellation source
    /// without checks, and connection failures throw GeneralMediaException from here.
    /// </summary>
    public void Start()
    {
        Log.Debug(nameof(Start));
        channel = ConnectToDevice();
        transmitCancellationSource = new CancellationTokenSource();
    }

    /// <summary>
    /// Calling Stop without a channel returns without doing anything, so Stop can be repeated
    /// safely.
    /// </summary>
    public void Stop()
    {
        Log.Debug(nameof(Stop));

        if (channel == null)
        {
            Log.Trace("No channel to dispose.");
            return;
        }

        channel.Dispose();
        channel = null;
        transmitCancellationSource!.Dispose();
    }

    /// <summary>
    /// Writes audio to an Telvonex device. Throws GeneralMediaException if sdk was not able to connect to the device or
    /// the supplied media type does not have the TelvonexMulaw128 audio encoding.
    /// </summary>
    /// <param name="mediaItem">Audio to transmit, it must be in audio/telvonex-mulaw-128 format.</param>
    /// <exception cref="GeneralMediaException">If sdk is not able to connect to the device or the supplied
    /// media type does not have the TelvonexMulaw128 audio encoding.</exception>
    public void Write(MediaFrame mediaItem)
    {
        Log.Trace("Write {0}", mediaItem);

        // A media-type frame only validates the format and transmits nothing; audio frames are
        // sent without being checked against it.
        if (mediaItem.MajorFormat == MajorFormat.MediaType) // Verify that the audio type is supported.
        {
            AssertMediaType(mediaItem);
        }

        if (mediaItem.MajorFormat == MajorFormat.Audio) // Audio should be transmitted.
        {
            WriteAudioFrame(mediaItem);
        }

        Log.Trace("After Write {0}", mediaItem);
    }

    public FilterInfo GetFilterInfo()
    {
        return new FilterInfo("AudioTransmitter", GetHashCode(), new Dictionary<string, string>
        {
            {"Uri", $"{this.connectionBehavior.GetConnectionParameters().Uri}"}
        });
    }

    private static void AssertMediaType(MediaFrame frame)
    {
        var mediaTypes = TelvonexMediaTypeService.GetMediaTypes(frame);
        var audioInformation = TelvonexMediaTypeService.TryGetAudioInformation(mediaTypes);

        if (audioInformation == null)
        {
            throw new GeneralMediaException("Missing audio type.");
        }

        if (audioInformation.AudioEncoding != AudioEncoding.TelvonexMulaw128)
        {
            throw new GeneralMediaException($"Invalid audio encoding when transmitting to device. Expected: {AudioEncoding.TelvonexMulaw128}, Received: {audioInformation.AudioEncoding}");
        }
    }

    private void WriteAudioFrame(MediaFrame mediaFrame)
    {
        try
        {
            var rawMediaFrame = mediaFrame.Data.ToByteArray();

            // Each write resets the token to cancel KeepConnectionTimeout from now, so a gap
            // between writes, or one slow write, longer than this ends in a timeout exception.
            transmitCancellationSource!.CancelAfter(this.connectionBehavior.KeepConnectionTimeout);
            channel!.Write(rawMediaFrame, 0, rawMediaFrame.Length, transmitCancellationSource.Token);
        }
        catch (NetworkMediaException e)
        {
            throw new GeneralMediaException("Failed to transmit audio to device", e);
        }
        catch (OperationCanceledException)
        {
            // The cancellation is reported as a timeout, since the only cancellation source is the
            // CancelAfter deadline.
            throw new GeneralMediaException("A timeout occurred when transmitting to the device.");
        }
    }

    /// <summary>
    /// Connect to device for transmitting of audio.
    /// </summary>
    /// <returns>An instance of IExtendedDataChannel used to transmit audio to the device.</returns>
    private IExtendedDataChannel ConnectToDevice()
    {
        // The connection attempt is bounded by ConnectTimeout (5 s by default); the source is
        // disposed once the channel is returned.
        using var ctsConnect = new CancellationTokenSource(this.connectionBehavior.ConnectTimeout);
        // Blocks synchronously, so Start does not return until the device has accepted the
        // connection or the attempt has failed.
        return ConnectToTransmitCgiAsync(ctsConnect.Token).GetAwaiter().GetResult();
    }

    private async Task<IExtendedDataChannel> ConnectToTransmitCgiAsync(CancellationToken ct)
    {
        try
        {
            // The returned channel is cast; a channel that does not implement IExtendedDataChannel
            // throws InvalidCastException, which neither catch clause handles.
            return (IExtendedDataChannel)await this.httpClientService.GetTransmitWriteChannelAsync(this.connectionBehavior, ct);
        }
        catch (NetworkMediaException e)
        {
            throw new GeneralMediaException("Failed to connect to the device.", e);
        }
        catch (OperationCanceledException)
        {
            throw new GeneralMediaException("A timeout occurred when connecting to the device.");
        }
    }
}
