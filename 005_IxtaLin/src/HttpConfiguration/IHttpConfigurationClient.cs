/*
 * Declares reading and writing a device's web-server TLS configuration; one read overload also
 * takes a certificate-set name.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.HttpConfiguration
{
    /// <summary>
    /// Its members run Https, Http, Both, while the private ConnectionPolicy runs Http,
    /// HttpAndHttps, Https, so values must be matched by meaning, not by number.
    /// </summary>
    public enum ConnectionPolicy
    {
        Https,
        Http,
        Both
    }

    public interface IHttpConfigurationClient
    {
        Task SetWebserverTlsConfigurationAsync(ConfigurationInfo configurationInfo, BranenorDevice device, CancellationToken ct);
        Task<ConfigurationInfo> GetWebserverTlsConfigurationOrNullAsync(BranenorDevice device, CancellationToken ct);
        Task<ConfigurationInfo> GetWebserverTlsConfigurationOrNullAsync(BranenorDevice device, string certSet, CancellationToken ct);
    }
}
