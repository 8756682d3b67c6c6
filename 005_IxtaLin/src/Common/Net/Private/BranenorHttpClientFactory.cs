/*
 * Gets the library's named client from the framework client factory and applies the timeout and
 * Expect: 100-continue setting. Only httpTimeout and expect100Continue change the client, and
 * certificate checks and credentials travel on each request.
 */
namespace IxtaLin.Common.Net.Private
{
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using IxtaLin.DependencyInjection;

    /// <summary>
    /// Creates the library's named HTTP client with the request timeout and the Expect: 100-continue setting.
    /// </summary>
    internal class BranenorHttpClientFactory : IBranenorHttpClientFactory
    {
        private readonly IHttpClientFactory httpClientFactory;
        private readonly IHttpsValidationService httpsValidationService;

        public BranenorHttpClientFactory(IHttpClientFactory httpClientFactory, IHttpsValidationService httpsValidationService)
        {
            this.httpClientFactory = httpClientFactory;
            this.httpsValidationService = httpsValidationService;
        }

        public Task<HttpClient> CreateAsync(BranenorDevice branenorDevice, Uri uri, TimeSpan? httpTimeout, bool preAuthenticate, bool expect100Continue)
        {
            // The factory manages the underlying handlers, so the client can be disposed with each
            // request.
            HttpClient httpClient = httpClientFactory.CreateClient(ServiceCollectionHelper.GetHttpClientName());
            // A null timeout falls back to the shared default in HttpTimeoutConfiguration.
            httpClient.Timeout = httpTimeout ?? HttpTimeoutConfiguration.HttpTimeout;
            httpClient.DefaultRequestHeaders.ExpectContinue = expect100Continue;
            return Task.FromResult(httpClient);
        }
    }
}
