/*
 * Carries the outcome of a REST call as a status, an error flag and error text, and the generic
 * subclass adds an optional typed payload.
 */
using System.Net.Http;

namespace Telvonex.Web.Sites.Rest
{
    public class Response
    {
        public Response(ResponseStatus status, string errorInfo = null)
        {
            // HasError comes from the status alone, so an Ok status is never flagged as an error
            // even when errorInfo text is given.
            HasError = status != ResponseStatus.Ok;
            Status = status;
            ErrorInfo = errorInfo ?? string.Empty;
        }

        public Response(HttpRequestException requestException)
        {
            Status = ResponseStatus.NetworkError;
            HasError = true;
            ErrorInfo = requestException.Message;
        }

        public bool HasError { get; }
        public ResponseStatus Status { get; }
        public string ErrorInfo { get; }
    }

    public class Response<T> : Response where T : class
    {
        public Response(ResponseStatus status, string errorInfo = null, T data = null) : base(status, errorInfo)
        {
            Data = data;
        }

        public Response(T data) : base(ResponseStatus.Ok, string.Empty)
        {
            Data = data;
        }

        /// <summary>
        /// A network failure keeps the exception's message as ErrorInfo and leaves Data null.
        /// </summary>
        public Response(HttpRequestException requestException) : base(ResponseStatus.NetworkError,
            requestException.Message)
        {
        }

        public T Data { get; }
    }
}
