/*
 * Declares reads of NVR information: a capabilities object, plus the hardware id, firmware version
 * and serial, each as a plain string. Every call takes the device and a cancellation token.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Info
{
    #region IInfoClient
    public interface IInfoClient
    {
        Task<NvrCapabilities> GetCapabilitiesAsync(BranenorDevice device, CancellationToken ct);
        Task<string> GetHardwareIdAsync(BranenorDevice device, CancellationToken ct);
        Task<string> GetFirmwareVersionAsync(BranenorDevice device, CancellationToken ct);
        Task<string> GetSerialAsync(BranenorDevice device, CancellationToken ct);
    }
    #endregion
}
