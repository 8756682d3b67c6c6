namespace Telvonex.Web.Sites.Rest
{
    /// <summary>
    /// The outcome of a REST call: the HTTP statuses the clients tell apart, and the failures
    /// before or after the HTTP exchange.
    /// </summary>
    public enum ResponseStatus
    {
        Ok,
        BadRequest,
        Unauthorized,
        NotFound,
        PreconditionFailed,
        Conflict,
        UnexpectedStatusCode,
        ProtocolError,
        NetworkError
    }
}
