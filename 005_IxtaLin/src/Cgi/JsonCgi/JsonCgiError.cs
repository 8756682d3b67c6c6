/*
 * Carries one JSON CGI error: a numeric code, a message and optional details, which stay null when
 * not given.
 */
namespace IxtaLin.Cgi.JsonCgi
{
    internal class JsonCgiError
    {
        public JsonCgiError(int code, string message, JsonCgiErrorDetails details = null)
        {
            Code = code;
            Message = message;
            Details = details;
        }

        public int Code { get; }
        
        public string Message { get; }

        public JsonCgiErrorDetails Details { get; }
    }
}
