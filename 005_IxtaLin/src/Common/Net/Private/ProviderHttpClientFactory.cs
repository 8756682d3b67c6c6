namespace IxtaLin.Common.Net.Private
{
    using System.Net.Http;

    /// <summary>
    /// The HTTP client factory that the client providers use where no dependency injection
    /// container hands one in: a client over <see cref="BranenorDelegatingHandler"/> and a primary
    /// handler set up as AddBranenorServices sets it up.
    /// </summary>
    internal class ProviderHttpClientFactory : IHttpClientFactory
    {
        public HttpClient CreateClient(string name)
        {
            return new HttpClient(new BranenorDelegatingHandler(BranenorDelegatingHandler.CreatePrimaryHandler()), true);
        }
    }
}
