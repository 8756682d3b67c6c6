/*
 * Turns failed HTTP call data into a TelvonexWebException subtype chosen by status code. The
 * status, description, message and error body are first logged at debug level.
 */
#nullable enable

using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using Telvonex.Core.Logging;
using Telvonex.Web.WebService.ExceptionHandling;
using JetBrains.Annotations;

namespace Telvonex.Web.Net
{
    /// <summary>
    /// Maps HTTP failure data to the typed TelvonexWebException hierarchy; checks run in order, so
    /// specific status codes win over the 5xx range and the protocol-error fallback.
    /// </summary>
    internal static class WebExceptionHandler
    {
        private const string ErrorMessageFormat = "{0}: {1}";

        public static TelvonexWebException Handle([NotNull] WebExceptionData error, [NotNull] WebException e)
        {
            const string LogMessageFormat = "Handling Web Exception with StatusCode:{0}\nStatusDescription:{1}\nExceptionMessage:{2}\nErrorMessageBody:{3}";
            Log.Debug(string.Format(CultureInfo.InvariantCulture, LogMessageFormat, error.StatusCode, error.StatusDescription, error.ExceptionMessage, error.ErrorMessageBody));

            // The message takes the form "StatusDescription: ExceptionMessage", so a description
            // "Not Found" and a message "failed" give "Not Found: failed".
            var detailedExceptionMessageFormat = string.Format(CultureInfo.InvariantCulture, ErrorMessageCompositeFormat, error.StatusDescription, error.ExceptionMessage);

            // Only the ServerErrorException for 500 to 599 carries ErrorMessageBody. The other
            // results hold just the formatted message and no inner exception.
            if (error.StatusCode == HttpStatusCode.Unauthorized)
                return new InvalidCredentialsWebException(detailedExceptionMessageFormat, null);
            if (error.StatusCode == HttpStatusCode.NotFound)
                return new NotFoundException(detailedExceptionMessageFormat);
            if (error.StatusCode == HttpStatusCode.Forbidden)
                return new UnauthorizedException(detailedExceptionMessageFormat, null);
            if (error.StatusCode == HttpStatusCode.Conflict)
                return new StaleDataException(detailedExceptionMessageFormat, null);
            //Http status codes indicating a server error from 500-599       
            if (error.StatusCode >= (HttpStatusCode)500 && error.StatusCode < (HttpStatusCode)600)
                return new ServerErrorException(detailedExceptionMessageFormat, null)
                {
                    ErrorMessageBody = error.ErrorMessageBody
                };
            // Reached by any status not matched above. A 400 with a protocol-error status becomes
            // the protocol exception, and failures with any other WebException status fall to the
            // base type.
            if (e.Status == WebExceptionStatus.ProtocolError)
                return new TelvonexWebProtocolException(detailedExceptionMessageFormat, null);
            return new TelvonexWebException(detailedExceptionMessageFormat, null);
        }


        /// <summary>
        /// Parsed once when the class is initialized, which happens before Handle first runs even
        /// though the field is declared after it.
        /// </summary>
        private static readonly CompositeFormat ErrorMessageCompositeFormat = CompositeFormat.Parse(ErrorMessageFormat);

    }
}
