/*
 * Maps exceptions from device web-service calls onto the library's own exception types.
 * InterpretAndModifyException dispatches on the exception's type and returns the mapped exception
 * rather than throwing it. In every branch but the aborted one it first lets a requested
 * cancellation win. For protocol errors, ToFaultException reads the HTTP error body and, through
 * SoapErrorParser, turns a SOAP fault into a FaultException that becomes the inner exception.
 * Security failures are refined from response headers and the device's security mode.
 */
namespace IxtaLin.Common.WebServices
{
    using System;
    using System.IO;
    using System.Net;
    using System.Text;
    using System.Threading;
    using Telvonex.Core.Contracts;
    using IxtaLin.Common.Private;
    using System.ServiceModel;
    using System.ServiceModel.Security;
    using System.Net.Sockets;


    internal static class BranenorWebServiceExceptionHandler
    {
        /// <summary>
        /// One parser instance is shared by all calls. It reads the serial number and the
        /// user-setup and digest flags from response headers.
        /// </summary>
        private static readonly IHttpHeaderParser HttpHeaderParser = new HttpHeaderParser();

        /// <summary>
        /// Transforms FailCode to Faults.
        /// ProtocolExceptions are FaultExceptions formatted as Branenor FailCodes
        /// </summary>
        /// <param name="e">CommunicationException</param>
        /// <returns>FaultException if transformable, otherwise the same exception</returns>
        public static Exception ToFaultException(CommunicationException e)
        {
            var innerWebException = e.InnerException as WebException;

            // Only an HTTP error status carries a body worth reading. Other statuses, or an inner
            // exception that is not a WebException, return e unchanged.
            if (innerWebException != null && innerWebException.Status == WebExceptionStatus.ProtocolError)
            {
                try
                {
                    using (var response = (HttpWebResponse)innerWebException.Response)
                    using (var contentStream = response.GetResponseStream())
                    {
                        if (contentStream != null && contentStream.CanRead)
                        {
                            using (var reader = new StreamReader(contentStream, Encoding.UTF8))
                            {
                                // When the body is not a SOAP fault, Parse returns null or finds
                                // no Fault element, so the original exception is kept.
                                return SoapErrorParser.Parse(reader.ReadToEnd()) ?? e;
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    // A read failure while fetching the body also falls back to the original
                    // exception.
                    return e;
                }
            }

            return e;
        }

        public static Exception InterpretAndModifyException(Exception exception, BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(exception, nameof(exception));
            try
            {
                // The catch clauses dispatch on the type that Rethrow throws. Every WCF type
                // caught above the CommunicationException clause derives from it, and C# requires
                // derived types to be caught first, so this order must be kept.
                exception.Rethrow();
            }
            catch (FaultException e)
            {
                // If ct is cancelled, OperationCanceledException is thrown here instead of a
                // mapped error being returned.
                ct.ThrowIfCancellationRequested();
                return new BranenorProtocolException(e.Message, e);
            }
            catch (ProtocolException e)
            {
                ct.ThrowIfCancellationRequested();
                // Catching ProtocolException before the general CommunicationException lets the
                // HTTP body be parsed. converted is either the parsed FaultException or the
                // original e.
                Exception converted = ToFaultException(e);
                return new BranenorProtocolException(converted.Message, converted);
            }
            catch (MessageSecurityException e)
            {
                ct.ThrowIfCancellationRequested();
                var webException = e.InnerException as WebException;
                if (webException != null)
                {
                    // These are the headers of the failed HTTP response.
                    WebHeaderCollection headers = webException.Response.Headers;
                    string serialNumber = HttpHeaderParser.ParseSerialNumber(headers);

                    // A user-setup requirement is checked first, so it wins over the digest check.
                    if (HttpHeaderParser.IsUserSetupRequired(headers))
                    {
                        return new UserSetupRequiredException(serialNumber: serialNumber);
                    }

                    // Digest is required either by the global configuration or by the device's
                    // mode. If the device's headers do not offer it, the failure is reported as
                    // missing digest support instead of bad credentials.
                    if (IsDigestAuthenticationRequired(device) && !HttpHeaderParser.IsDigestSupported(headers))
                    {
                        return new DigestNotSupportedException("Digest not supported", exception, serialNumber);
                    }
                }

                // Any other security failure, including one with no WebException inside, is
                // treated as bad credentials.
                return new InvalidCredentialsException(e.Message, e);
            }
            catch (EndpointNotFoundException e)
            {
                ct.ThrowIfCancellationRequested();
                return new NoContactException(e.Message, e);
            }
            catch (CommunicationObjectAbortedException)
            {
                // An aborted channel becomes a cancellation carrying ct, without checking whether
                // ct was actually cancelled.
                return new OperationCanceledException(ct);
            }
            catch (SecurityNegotiationException e)
            {
                ct.ThrowIfCancellationRequested();
                return new NoTrustException(e.Message, e);
            }
            catch (CommunicationException e)
            {
                ct.ThrowIfCancellationRequested();
                // Remaining WCF communication failures, timeouts, socket errors and web errors all
                // map to NoContactException.
                return new NoContactException(e.Message, e);
            }
            catch (TimeoutException e)
            {
                ct.ThrowIfCancellationRequested();
                return new NoContactException(e.Message, e);
            }
            catch (SocketException e)
            {
                ct.ThrowIfCancellationRequested();
                return new NoContactException(e.Message, e);
            }
            catch (WebException e)
            {
                ct.ThrowIfCancellationRequested();
                return new NoContactException(e.Message, e);
            }

            // This line is reached only if Rethrow returns without throwing. The exception is then
            // passed back unchanged.
            return exception;
        }

        private static bool IsDigestAuthenticationRequired(BranenorDevice device)
        {
            // True when digest is globally required, or when the device uses digest over either
            // HTTP or HTTPS.
            return SecurityConfiguration.RequireDigestAuthentication ||
                   device.SecurityMode == BranenorSecurityMode.HttpDigest ||
                   device.SecurityMode == BranenorSecurityMode.HttpsDigest;
        }
    }
}
