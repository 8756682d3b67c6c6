using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Common;
using IxtaLin.Decoder.Properties;
using JetBrains.Annotations;

namespace IxtaLin.Decoder
{
    /// <summary>
    /// Client for decoder API 2.0. Media sources must be set before they can be played or stopped,
    /// and sequences are referenced by the id that SetSequenceAsync returns.
    /// </summary>
    public interface IDecoderClient
    {
        /// <summary>
        /// Method to query decoder capabilities
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task<Properties.DecoderCapabilities> GetDecoderCapabilitiesAsync(BranenorDevice device, System.Threading.CancellationToken ct);

        /// <summary>
        /// Method to define a list of media sources for use in later playback requests
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="mediaSources"> The <var> media source list </var></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task SetMediaSourcesAsync(BranenorDevice device, IReadOnlyList<Properties.MediaSource> mediaSources, System.Threading.CancellationToken ct);

        /// <summary>
        /// Method to list all active media sources
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task<IReadOnlyList<Properties.MediaSource>> GetMediaSourcesAsync(BranenorDevice device, System.Threading.CancellationToken ct);

        /// <summary>
        /// Method to delete media sources
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="mediaSourceIds"> The <var> mediaSourceIds </var></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task DeleteMediaSourcesAsync(BranenorDevice device, IReadOnlyList<long> mediaSourceIds, System.Threading.CancellationToken ct);

        /// <summary>
        /// Method to define a list of decoder views for use in later playback requests
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="name">The sequence name </param>
        /// <param name="decoderViews"> The <var> decoder views </var></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task<long> SetSequenceAsync(BranenorDevice device, string name, IReadOnlyList<Properties.DecoderView> decoderViews, System.Threading.CancellationToken ct);

        /// <summary>
        /// Method to list all available sequences
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task<IReadOnlyList<DecoderSequence>> ListSequencesAsync(BranenorDevice device, System.Threading.CancellationToken ct);

        /// <summary>
        /// Method to delete sequences
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="sequenceId"> The <var> sequenceIds </var></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task DeleteSequenceAsync(BranenorDevice device, long sequenceId, CancellationToken ct);

        /// <summary>
        /// Method to play multiple decoder views, or a sequence
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="sequenceId"> The sequence id </param>
        /// <param name="resumeTimeoutInSeconds">The resume timeout in seconds</param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task PlaySequenceAsync(BranenorDevice device, long sequenceId, uint? resumeTimeoutInSeconds, CancellationToken ct);

        /// <summary>
        /// Method to stop a sequence
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task StopSequenceAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Method to play a media source with channel and timeout, only valid after calling setMediaSource
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="mediaSourceId"> The media source id </param>
        /// <param name="resumeTimeoutInSeconds">The resume timeout in seconds</param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task PlayMediaSourceAsync(BranenorDevice device, long mediaSourceId, uint resumeTimeoutInSeconds, CancellationToken ct);

        /// <summary>
        /// Method to stop a media source, only valid after calling setMediaSource
        /// </summary>
        /// <param name="device"> The <see cref="device"/></param>
        /// <param name="mediaSourceId"> The media source id </param>
        /// <param name="ct"> The <see cref="CancellationToken"/></param>
        Task StopMediaSourceAsync(BranenorDevice device, long mediaSourceId, CancellationToken ct);

    }
}
