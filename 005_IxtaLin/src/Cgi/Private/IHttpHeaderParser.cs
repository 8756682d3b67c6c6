/*
 * Extracts a serial number and a digest-support flag from HTTP response headers.
 */
using System.Net;

namespace IxtaLin.Cgi.Private
{
    internal interface IHttpHeaderParser
    {
        string ParseSerialNumber(WebHeaderCollection httpResponseHeaders);
        bool IsDigestSupported(WebHeaderCollection httpResponseHeaders);
    }
}
