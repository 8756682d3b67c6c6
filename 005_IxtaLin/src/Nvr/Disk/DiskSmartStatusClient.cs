using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Disk
{
    /// <summary>
    /// Reads disk details from the NVR.
    /// </summary>
    public interface IDiskInformationClient
    {
        /// <summary>
        /// Gets the information of the NVRs disks
        /// </summary>
        Task<DiskInformation> GetDiskInformationAsync(BranenorDevice device, CancellationToken ct);
    }
    /// <summary>
    /// Reads the SMART status of the NVR disks, which reports disk health.
    /// </summary>
    public interface IDiskSmartStatusClient
    {
        /// <summary>
        /// Gets the SMART status of disks
        /// </summary>
        Task<DiskSmartStatus> GetDiskSmartStatusAsync(BranenorDevice branenorDevice, CancellationToken ct);
    }
}
