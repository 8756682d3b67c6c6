/*
 * Turns a WebException from a request into WebExceptionData by reading the error response body, or
 * throws a library exception when no such data can be read. Connection and name-resolution
 * failures become NoContactWebException before any response is touched.
 */
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Telvonex.Core.Contracts;

namespace Telvonex.Web.WebService.ExceptionHandling
{
    internal class WebExceptionParser : IWebExceptionParser
    {
        public WebExceptionData ParseWebException(Uri requestUri, WebException e)
        {
            Parameter.RequiresNotNull(requestUri);
            Parameter.RequiresNotNull(e);

            // These two statuses are reported as no contact, with the request URI in the message
            // and e as the inner exception.
            if (e.Status == WebExceptionStatus.ConnectFailure || e.Status == WebExceptionStatus.NameResolutionFailure)
            {
                throw new NoContactWebException("Failed to contact server. " + requestUri, e);
            }

            try
            {
                using (var response = (HttpWebResponse)e.Response)
                using (var stream = response.GetResponseStream())
                using (var reader = new StreamReader(stream, Encoding.UTF8))
                {
                    // The trimmed body is used twice, raw as ErrorMessageBody and inside the
                    // message; e.g. a body " denied " becomes "denied" on the line after "Error
                    // when sending request to" and the URI.
                    string message = reader.ReadToEnd().Trim();

                    string exceptionMessage = string.Format(
                        CultureInfo.InvariantCulture,
                        "Error when sending request to {0}{1}ErrorMessage: {2}",
                        requestUri,
                        Environment.NewLine,
                        message);

                    return new WebExceptionData(response.StatusCode, response.StatusDescription, exceptionMessage, message);
                }
            }
            catch (IOException)
            {
                throw new TelvonexWebException(string.Format(CultureInfo.InvariantCulture, "Error when sending request to {0}. Status: {1}", requestUri, e.Status), e);
            }
            catch (NullReferenceException)
            {
                // A null e.Response makes the cast yield null, and the GetResponseStream call then
                // throws the NullReferenceException caught here.
                throw new TelvonexWebException(string.Format(CultureInfo.InvariantCulture, "No response in exception when requesting {0}. Status: {1}", requestUri, e.Status), e);
            }
            catch (NotSupportedException)
            {
                throw new TelvonexWebException(string.Format(CultureInfo.InvariantCulture, "Could not read response in exception requesting {0}. Status: {1}", requestUri, e.Status), e);
            }
        }
    }
}
