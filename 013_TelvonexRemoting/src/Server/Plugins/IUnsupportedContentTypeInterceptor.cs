/*
 * Called with a request path and its content type, which may be null.
 */
using JetBrains.Annotations;

namespace Telvonex.Remoting.Server.Plugins
{
    public interface IUnsupportedContentTypeInterceptor
    {
        void Intercept(string requestPath, [CanBeNull] string contentType);
    }
}
