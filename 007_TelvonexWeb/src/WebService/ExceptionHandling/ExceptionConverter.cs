/*
 * Turns a WCF CommunicationException that wraps an HTTP protocol error into the FaultException
 * parsed from the SOAP fault body, and falls back to the original exception when the body is
 * unreadable or is not a SOAP fault.
 */
using System;
using System.IO;
using System.Net;
using System.ServiceModel;
using System.Text;
using JetBrains.Annotations;

namespace Telvonex.Web.WebService.ExceptionHandling
{
    internal static class ExceptionConverter
    {
        internal static Exception ToFaultException(CommunicationException e)
        {
            var inner = e.InnerException as WebException;

            // Only a ProtocolError carries a server response to parse; any other status, or an
            // inner exception that is not a WebException, returns e.
            if (inner != null && inner.Status == WebExceptionStatus.ProtocolError)
            {
                try
                {
                    using (var faultResponse = (HttpWebResponse)inner.Response)
                    using (var stream = faultResponse.GetResponseStream())
                    {
                        if (stream != null && stream.CanRead)
                        {
                            using (var reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                string errorXml = reader.ReadToEnd();

                                Exception ex = SoapErrorParser.Parse(errorXml);
                                // Parse returns null for malformed XML or for XML without a Fault
                                // element, so either case keeps e.
                                if (ex == null)
                                {
                                    ex = e;
                                }

                                return ex;
                            }
                        }
                    }
                }
                catch (IOException)
                {
                    // An I/O failure while reading the body also keeps the original exception
                    // rather than raising a new one.
                    return e;
                }
            }

            return e;
        }
    }
}
