/*
 * Turns a WebException raised by a request to requestUri into WebExceptionData.
 */
using System;
using System.Net;

namespace Telvonex.Web.WebService.ExceptionHandling
{
    internal interface IWebExceptionParser
    {
        WebExceptionData ParseWebException(Uri requestUri, WebException e);
    }
}
