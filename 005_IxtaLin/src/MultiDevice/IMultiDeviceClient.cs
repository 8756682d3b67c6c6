using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.MultiDevice
{
    /// <summary>
    /// Reads the base properties of each device behind a multi-device unit.
    /// </summary>
    public interface IMultiDeviceClient
    {
        /// <summary>
        /// Pass BranenorDevice to command GetBasePropertiesAsync. GetBasePropertiesAsync returns entity that represents base param 
        /// properties of multi-device.
        /// </summary>
        /// <param name="device">Pass BranenorDevice to GetBasePropertiesAsync command.</param>
        /// <param name="ct"></param>
        /// <returns>Task with a read-only collection of DeviceBaseData</returns>
        Task<IReadOnlyCollection<DeviceBaseData>> GetBasePropertiesAsync(BranenorDevice device, CancellationToken ct);
    }
}
