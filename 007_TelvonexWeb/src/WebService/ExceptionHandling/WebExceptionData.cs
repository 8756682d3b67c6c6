/*
 * Immutable record of a failed HTTP response: its status code and description, a formatted message
 * that names the request URI, and the trimmed raw body.
 */
using System.Net;

namespace Telvonex.Web.WebService.ExceptionHandling
{
    internal class WebExceptionData
    {
        public WebExceptionData(HttpStatusCode statusCode, string statusDescription, string exceptionMessage, string errorMessage)
        {
            StatusCode = statusCode;
            StatusDescription = statusDescription;
            ExceptionMessage = exceptionMessage;
            // The errorMessage argument becomes ErrorMessageBody; WebExceptionParser fills it with
            // the trimmed response body.
            ErrorMessageBody = errorMessage;
        }

        public HttpStatusCode StatusCode { get; private set; }

        public string StatusDescription { get; private set; }

        public string ExceptionMessage { get; private set; }

        public string ErrorMessageBody { get; private set; }
    }
}
