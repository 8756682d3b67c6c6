/*
 * Checks zipstream support and lists the supported strengths, GOP modes, FPS modes and profiles.
 * It also sets the strength, GOP mode, max GOP length and FPS mode. Each setter has one overload
 * for a single video source and one for the whole device. GetSettingsAsync likewise returns either
 * one source's settings or an int-keyed map of them.
 */
using IxtaLin.Cgi;
using IxtaLin.Common;
using IxtaLin.Param;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin.ZipStream
{
    public interface IZipStreamClient
    {
        /// <summary>
        /// This is the only call that takes a UserGroup, which comes from the Param namespace.
        /// </summary>
        Task<bool> IsZipStreamSupportedAsync(BranenorDevice device, UserGroup userGroup, CancellationToken ct);

        /// <summary>
        /// Listing calls take only the device and have no per-source variant.
        /// </summary>
        Task<IReadOnlyCollection<Strength>> ListStrengthsAsync(BranenorDevice device, CancellationToken ct);

        Task SetStrengthAsync(BranenorVideoSource videoSource, Strength strength, CancellationToken ct);

        Task SetStrengthAsync(BranenorDevice device, Strength strength, CancellationToken ct);

        Task<IReadOnlyCollection<GopMode>> ListGopModesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Sets the GOP mode and max GOP length together, whereas SetGopModeAsync and
        /// SetMaxGopLengthAsync each set one of them alone.
        /// </summary>
        Task SetGopAsync(BranenorVideoSource videoSource, GopMode gopMode, int maxGopLength, CancellationToken ct);

        Task SetGopAsync(BranenorDevice device, GopMode gopMode, int maxGopLength, CancellationToken ct);

        Task SetGopModeAsync(BranenorVideoSource videoSource, GopMode gopMode, CancellationToken ct);

        Task SetGopModeAsync(BranenorDevice device, GopMode gopMode, CancellationToken ct);

        Task SetMaxGopLengthAsync(BranenorVideoSource videoSource, int maxGopLength, CancellationToken ct);

        Task SetMaxGopLengthAsync(BranenorDevice device, int maxGopLength, CancellationToken ct);

        Task<ZipStreamSettings> GetSettingsAsync(BranenorVideoSource videoSource, CancellationToken ct);

        Task<IReadOnlyDictionary<int, ZipStreamSettings>> GetSettingsAsync(BranenorDevice device, CancellationToken ct);

        Task<bool> IsFpsModesSupportedAsync(BranenorDevice device, CancellationToken ct);

        Task<IReadOnlyCollection<FpsMode>> ListFpsModesAsync(BranenorDevice device, CancellationToken ct);

        Task SetFpsModeAsync(BranenorVideoSource videoSource, FpsMode fpsMode, CancellationToken ct);

        Task SetFpsModeAsync(BranenorDevice device, FpsMode fpsMode, CancellationToken ct);

        Task<bool> IsProfilesSupportedAsync(BranenorDevice device, CancellationToken ct);

        Task<IReadOnlyCollection<ZipStreamProfile>> ListProfilesAsync(BranenorDevice device, CancellationToken ct);
    }
}
