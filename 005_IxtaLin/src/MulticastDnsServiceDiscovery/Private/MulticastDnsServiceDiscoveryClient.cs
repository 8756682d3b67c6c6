/*
 * Exposes three mDNS-SD operations on a device, each as one JSON CGI POST to the shared path and
 * API version with a method name, followed by MdnssdApi.ThrowIfError. A null device throws before
 * any request is sent, and device-reported errors surface as exceptions rather than return values.
 */
namespace IxtaLin.MulticastDnsServiceDiscovery.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.Cgi.JsonCgi;

    internal class MulticastDnsServiceDiscoveryClient : IMulticastDnsServiceDiscoveryClient
    {
        private readonly IJsonCgiClient jsonCgiClient;

        public MulticastDnsServiceDiscoveryClient(IJsonCgiClient jsonCgiClient)
        {
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<MdnssdConfiguration> GetMdnssdInfoAsync(
            BranenorDevice device,
            CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));

            JsonCgiResult<MdnssdConfiguration> result = await this.jsonCgiClient.PostOperationAsync<MdnssdConfiguration>(
                    device,
                    MdnssdApi.CgiPath,
                    MdnssdApi.ApiVersion,
                    MdnssdApi.GetMdnssdInfoMethod,
                    ct)
                .ConfigureAwait(false);
            // Checked before Data is read, so a null result or a device error throws here rather
            // than returning to the caller.
            MdnssdApi.ThrowIfError(result);
            return result.Data;
        }

        public async Task<IReadOnlyList<string>> GetSupportedVersionsAsync(
            BranenorDevice device,
            CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));

            JsonCgiResult<MdnssdSupportedApiVersions> result = await this.jsonCgiClient.PostOperationAsync<MdnssdSupportedApiVersions>(
                    device,
                    MdnssdApi.CgiPath,
                    MdnssdApi.ApiVersion,
                    MdnssdApi.GetSupportedVersionsMethod,
                    ct)
                .ConfigureAwait(false);
            MdnssdApi.ThrowIfError(result);
            // Only the version list is returned; the wrapper type stays internal.
            return result.Data.SupportedApiVersions;
        }

        public async Task SetMdnssdConfigurationAsync(
            BranenorDevice device,
            MdnssdConfiguration configuration,
            CancellationToken ct)
        {
            device.RequiresNotNull(nameof(device));

            // The configuration is sent as the request parameters, and the object-typed result is
            // used only for its error state.
            var result = await this.jsonCgiClient.PostOperationAsync<MdnssdConfiguration, object>(
                    device,
                    MdnssdApi.CgiPath,
                    MdnssdApi.ApiVersion,
                    MdnssdApi.SetMdnssdConfigurationMethod,
                    configuration,
                    ct)
                .ConfigureAwait(false);
            // Nothing is returned, so a completed task means the device reported no error.
            MdnssdApi.ThrowIfError(result);
        }
    }
}
