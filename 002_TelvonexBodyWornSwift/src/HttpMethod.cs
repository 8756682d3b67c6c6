namespace Telvonex.BodyWorn.Swift
{
    /// <summary>
    /// HTTP method names as <see cref="System.Net.HttpListenerRequest.HttpMethod"/> gives them, for switching on a request's method.
    /// </summary>
    internal static class HttpMethod
    {
        public const string Get = "GET";
        public const string Put = "PUT";
        public const string Post = "POST";
    }
}
