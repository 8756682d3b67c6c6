/*
 * Declares PoE port operations on an NVR: a status list across ports, and reading or setting a
 * single port's mode, chosen by port number and given as a bool.
 */
using IxtaLin.Nvr.Poe.Private;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Nvr.Poe;

public interface IPoeClient
{
    Task<IEnumerable<PortStatus>> GetPortStatusListAsync(BranenorDevice branenorDevice, CancellationToken ct);
    Task<bool> GetPortModeAsync(BranenorDevice branenorDevice, uint port, CancellationToken ct);
    Task SetPortModeAsync(BranenorDevice branenorDevice, uint port, bool mode, CancellationToken ct);
}
