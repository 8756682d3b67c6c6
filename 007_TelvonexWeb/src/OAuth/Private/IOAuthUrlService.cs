namespace Telvonex.Web.OAuth.Private
{
    internal interface IOAuthUrlService
    {
        /// <summary>
        /// Percent-encodes as OAuth 1.0a requires (RFC 3986 unreserved characters kept).
        /// </summary>
        string UrlEncode(string value);
    }
}
