/*
 * Client for network settings: every method posts one named method to the same CGI path and passes
 * the reply to NetworkSettingsErrorHandler, which turns a device error into an exception before
 * any data is returned. The setters share PostAsync, which discards the reply's data, while
 * GetNetworkInfoAsync and TestWlanStationSettingsAsync return it. Every call sends one API version
 * except the IPv6 address setter, which sends its own.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using IxtaLin.Cgi.JsonCgi;
using IxtaLin.NetworkSettings.Parameters;
using IxtaLin.NetworkSettings.Responses;
using Telvonex.Core.Contracts;

namespace IxtaLin.NetworkSettings.Private
{
    /// <summary>
    /// Network settings over the JSON network_settings.cgi: each call posts one method and turns an
    /// error reply into an exception through <see cref="NetworkSettingsErrorHandler"/>.
    /// </summary>
    internal class NetworkSettingsClient : INetworkSettingsClient
    {
        /// <summary>
        /// The single dependency, set once in the constructor, through which every request goes.
        /// </summary>
        private readonly IJsonCgiClient jsonCgiClient;

        public NetworkSettingsClient(IJsonCgiClient jsonCgiClient)
        {
            Parameter.RequiresNotNull(jsonCgiClient, nameof(jsonCgiClient));
            this.jsonCgiClient = jsonCgiClient;
        }

        public async Task<NetworkInfoDto> GetNetworkInfoAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));

            // Posts the method without a parameters object and reads the reply as NetworkInfoDto.
            var result = await jsonCgiClient.PostOperationAsync<NetworkInfoDto>(
                branenorDevice, NetworkSettingsApi.CgiPath, NetworkSettingsApi.ApiVersion, NetworkSettingsApi.GetNetworkInfo, ct).ConfigureAwait(false);
            // Runs before Data is read, so an error reply never reaches the caller as a result.
            NetworkSettingsErrorHandler.ThrowIfError(NetworkSettingsApi.GetNetworkInfo, result);
            return result.Data;
        }

        public Task SetHostNameConfigurationAsync(BranenorDevice branenorDevice, SetHostNameConfigurationParameters parameters, CancellationToken ct) =>
            PostAsync(branenorDevice, NetworkSettingsApi.ApiVersion, NetworkSettingsApi.SetHostNameConfiguration, parameters, ct);

        public Task SetIPv4AddressConfigurationAsync(BranenorDevice branenorDevice, SetIPv4AddressConfigurationParameters parameters, CancellationToken ct) =>
            PostAsync(branenorDevice, NetworkSettingsApi.ApiVersion, NetworkSettingsApi.SetIPv4AddressConfiguration, parameters, ct);

        /// <summary>
        /// Unlike the other setters this one sends ApiVersionSetIPv6AddressConfiguration, so a
        /// change to ApiVersion leaves it untouched.
        /// </summary>
        public Task SetIPv6AddressConfigurationAsync(BranenorDevice branenorDevice, SetIPv6AddressConfigurationParameters parameters, CancellationToken ct) =>
            PostAsync(branenorDevice, NetworkSettingsApi.ApiVersionSetIPv6AddressConfiguration, NetworkSettingsApi.SetIPv6AddressConfiguration, parameters, ct);

        public Task SetResolverConfigurationAsync(BranenorDevice branenorDevice, SetResolverConfigurationParameters parameters, CancellationToken ct) =>
            PostAsync(branenorDevice, NetworkSettingsApi.ApiVersion, NetworkSettingsApi.SetResolverConfiguration, parameters, ct);

        public Task SetGlobalProxyAsync(BranenorDevice branenorDevice, SetGlobalProxyParameters parameters, CancellationToken ct) =>
            PostAsync(branenorDevice, NetworkSettingsApi.ApiVersion, NetworkSettingsApi.SetGlobalProxyConfiguration, parameters, ct);

        public async Task<Responses.TestWlanStationSettings> TestWlanStationSettingsAsync(BranenorDevice branenorDevice, string networkInterface, CancellationToken ct, TimeSpan? timeout = null)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));
            // A blank interface name is rejected before any request is built.
            Parameter.RequiresNotNullOrWhiteSpace(networkInterface, nameof(networkInterface));

            // The device's own test timeout is given in whole seconds.
            var parameters = new TestWlanStationSettingsParameters(networkInterface, timeout.HasValue ? (int?)timeout.Value.TotalSeconds : null);
            // The cast truncates toward zero, so a timeout of 2.9 s is sent as 2 and one under a
            // second as 0, while no timeout sends null.
            var result = await jsonCgiClient.PostOperationAsync<TestWlanStationSettingsParameters, Responses.TestWlanStationSettings>(
                branenorDevice, NetworkSettingsApi.CgiPath, NetworkSettingsApi.ApiVersion, NetworkSettingsApi.TestWlanStationSettings, parameters, ct).ConfigureAwait(false);
            NetworkSettingsErrorHandler.ThrowIfError(NetworkSettingsApi.TestWlanStationSettings, result);
            return result.Data;
        }

        /// <summary>
        /// Shared by every setter: it checks the device and parameters, posts with the reply typed
        /// as object and only checks it for an error, so a setter either completes without a value
        /// or throws.
        /// </summary>
        private async Task PostAsync<TParameters>(BranenorDevice branenorDevice, string apiVersion, string method, TParameters parameters, CancellationToken ct)
        {
            Parameter.RequiresNotNull(branenorDevice, nameof(branenorDevice));
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            var result = await jsonCgiClient.PostOperationAsync<TParameters, object>(
                branenorDevice, NetworkSettingsApi.CgiPath, apiVersion, method, parameters, ct).ConfigureAwait(false);
            // The method passed here is the one that was posted, so the handler reports the call
            // that failed.
            NetworkSettingsErrorHandler.ThrowIfError(method, result);
        }
    }
}
