/*
 * Reads and writes a device's motion detection configuration, either as a typed Vmd4Configuration
 * or as a plain string. It also starts or stops visual confirmation for one profile index with an
 * int transform matrix.
 */
using IxtaLin.Cgi.JsonCgi;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin.Vmd
{
    public interface IVmd4Client
    {
        Task<Vmd4Configuration> GetConfigurationAsync(BranenorDevice device, CancellationToken ct);

        Task SetConfigurationAsync(BranenorDevice device, Vmd4Configuration configuration, CancellationToken ct);

        Task<string> GetPlainConfigurationAsync(BranenorDevice device, CancellationToken ct);

        Task SetPlainConfigurationAsync(BranenorDevice device, string configuration, CancellationToken ct);

        Task StartVisualConfirmationAsync(BranenorDevice device, int profileIndex, int[] transformMatrix, CancellationToken ct);

        Task StopVisualConfirmationAsync(BranenorDevice device, CancellationToken ct);
    }
}
