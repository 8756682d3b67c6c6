/*
 * Declares reading an Oak value from a device as a string, and reading the list of supported
 * versions.
 */
using Telvonex.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.Oak;

public interface IOakClient
{
    Task<string> GetOakAsync(BranenorDevice branenorDevice, CancellationToken ct);
    Task<IReadOnlyList<string>> GetSupportedVersionsAsync(BranenorDevice branenorDevice, CancellationToken ct);
}
