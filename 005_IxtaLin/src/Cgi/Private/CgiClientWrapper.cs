namespace IxtaLin.Cgi.Private
{
    using System.Net.Http;

    /// <summary>
    /// Keeps the client that sent a request alive together with its response; disposing disposes both.
    /// </summary>
    internal class CgiClientWrapper : ICgiClientWrapper
    {
        public CgiClientWrapper(HttpClient client, HttpResponseMessage response)
        {
            Client = client;
            Response = response;
        }

        public HttpClient Client { get; }

        public HttpResponseMessage Response { get; }

        public void Dispose()
        {
            Response?.Dispose();
            Client?.Dispose();
        }
    }
}
