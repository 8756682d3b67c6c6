/*
 * Contract for fetching a device's installed add-ons asynchronously, with cancellation; the
 * implementation returns an empty sequence when no version is supported.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.AddOn
{
    public interface IAddOnClient
    {
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
        Task<IEnumerable<AddOn>> ListInstalledAddOnsAsync(BranenorDevice device, CancellationToken ct);
    }
}
