/*
 * Privacy mask operations come in two forms. The device-wide form takes a PrivacyMask or a name.
 * The pixel-based form is bound to one video source. The pixel-based add, update and list calls
 * take an optional resolution and rotation that their coordinates refer to, with null and
 * Undefined as the defaults.
 */
using IxtaLin.Cgi;
using IxtaLin.PrivacyMasks.Parameters;
using IxtaLin.PrivacyMasks.Private;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Threading;
using Telvonex.Core.Contracts;

namespace IxtaLin.PrivacyMasks
{
    public interface IPrivacyMaskClient
    {
        Task<PrivacyMaskResult> AddPrivacyMaskAsync(BranenorDevice device, PrivacyMask privacyMask, CancellationToken ct);

        Task<PrivacyMaskResult> AddPrivacyMaskAsync(BranenorVideoSource videoSource, PixelBasedPrivacyMaskParameter privacyMask, CancellationToken ct, ResolutionParameter resolution = null, RotationParameter rotation = RotationParameter.Undefined);

        Task<PrivacyMaskResult> UpdatePrivacyMaskAsync(BranenorVideoSource videoSource, PixelBasedPrivacyMaskParameter privacyMask, CancellationToken ct, ResolutionParameter resolution = null, RotationParameter rotation = RotationParameter.Undefined);

        Task<PrivacyMaskResult> RemovePrivacyMaskAsync(BranenorDevice device, string name, CancellationToken ct);

        Task<PrivacyMaskResult> RemovePrivacyMaskAsync(BranenorVideoSource videoSource, string name, CancellationToken ct);

        Task<IEnumerable<PrivacyMaskName>> ListPrivacyMasksAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Unlike the device-wide list, this returns items from the Responses namespace rather than
        /// PrivacyMaskName.
        /// </summary>
        Task<IEnumerable<Responses.PixelBasedPrivacyMaskListItem>> ListPixelBasedPrivacyMasksAsync(BranenorVideoSource videoSource, CancellationToken ct, ResolutionParameter resolution = null, RotationParameter rotation = RotationParameter.Undefined);
    }
}
