/*
 * Gets and sets a device's video output. This covers the schema version, the video source,
 * sequence, quad view and active mode being shown, plus mirroring, rotation, text and image
 * overlays, per-source use of image settings and the map of supported features. Calls take the
 * device and a cancellation token.
 */
using IxtaLin.Cgi;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Threading;

namespace IxtaLin.VideoOutput
{
    public interface IVideoOutputClient
    {
        Task<System.Version> GetSchemaVersionAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task<IReadOnlyList<VideoSource>> GetVideoSourcesAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetVideoSourceAsync(BranenorDevice branenorDevice, VideoSource videoSource, CancellationToken ct);

        Task<bool> GetMirroringAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetMirroringAsync(BranenorDevice branenorDevice, bool enabled, CancellationToken ct);

        Task<IReadOnlyList<VideoSourceSequenceDuration>> GetSequencePartDurationsAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetSequenceAsync(BranenorDevice branenorDevice, IReadOnlyList<VideoSourceSequenceDuration> videoSourceSequenceDurations, CancellationToken ct);

        /// <summary>
        /// The quad view is a list of uint source ids, read and written as a whole.
        /// </summary>
        Task<IReadOnlyList<uint>> GetQuadViewAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetQuadViewAsync(BranenorDevice branenorDevice, IReadOnlyList<uint> videoSourceIds, CancellationToken ct);

        /// <summary>
        /// Reads back a list of rotations but sets a single one.
        /// </summary>
        Task<IReadOnlyList<Rotation>> GetRotationAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetRotationAsync(BranenorDevice branenorDevice, Rotation rotation, CancellationToken ct);

        Task<TextOverlay> GetTextOverlayAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetTextOverlayAsync(BranenorDevice branenorDevice, TextOverlay overlay, CancellationToken ct);

        Task<ImageOverlay> GetImageOverlayAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetImageOverlayAsync(BranenorDevice branenorDevice, ImageOverlay overlay, CancellationToken ct);

        /// <summary>
        /// The read returns a map keyed by int, while the write sets one videoSourceId at a time.
        /// </summary>
        Task<IDictionary<int, bool>> GetIsVideoOutputUsingImageSettingsAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task UseImageSettingsForVideoOutputAsync(BranenorDevice branenorDevice, int videoSourceId, bool enabled, CancellationToken ct);

        /// <summary>
        /// Returns a read-only map from feature key to bool, unlike the mutable dictionaries
        /// returned by the two other flag reads.
        /// </summary>
        Task<IReadOnlyDictionary<VideoOutputCapabilityKey, bool>> GetVideoOutputCapabilitiesAsync(BranenorDevice branenorDevice, CancellationToken ct);

        Task SetActiveModeAsync(BranenorDevice branenorDevice, VideoOutputMode outputMode, CancellationToken ct);

        /// <summary>
        /// Returns a flag per mode rather than a single mode, though SetActiveModeAsync takes just
        /// one mode.
        /// </summary>
        Task<IDictionary<VideoOutputMode, bool>> GetActiveModeAsync(BranenorDevice branenorDevice, CancellationToken ct);
    }
}
