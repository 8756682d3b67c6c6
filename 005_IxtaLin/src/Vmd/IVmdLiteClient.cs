/*
 * Offers the same configuration contract as IVmd4Client, typed as VmdLiteConfiguration, but has no
 * visual confirmation calls. The plain variants move the configuration as a string.
 */
using IxtaLin.Cgi.JsonCgi;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Globalization;
using System.Threading.Tasks;
using System.Threading;
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin.Vmd
{
    public interface IVmdLiteClient
    {
        Task<VmdLiteConfiguration> GetConfigurationAsync(BranenorDevice device, CancellationToken ct);

        Task SetConfigurationAsync(BranenorDevice device, VmdLiteConfiguration configuration, CancellationToken ct);

        Task<string> GetPlainConfigurationAsync(BranenorDevice device, CancellationToken ct);

        Task SetPlainConfigurationAsync(BranenorDevice device, string configuration, CancellationToken ct);
    }
}
