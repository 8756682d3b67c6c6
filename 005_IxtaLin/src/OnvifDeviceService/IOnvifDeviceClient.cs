/*
 * Declares one ONVIF device call, which reads a device's system date and time.
 */
using Telvonex.Services;
using IxtaLin.OnvifDeviceService.Private;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.OnvifDeviceService;

public interface IOnvifDeviceClient
{
    Task<SystemDateAndTime> GetSystemDateAndTimeAsync(BranenorDevice device, CancellationToken ct);
}
