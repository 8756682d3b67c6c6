/*
 * Supplies an optional web proxy; the returned value may be null.
 */
using System.Net;

namespace Telvonex.MediaStreaming.Private;

internal interface IWebProxyProvider
{
    IWebProxy? GetWebProxy();
}
