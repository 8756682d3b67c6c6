/*
 * Declares a callback that receives a request path and its content type.
 */
namespace Telvonex.Remoting.Plugins
{
    public interface IUnsupportedContentTypeInterceptor
    {
        void Intercept(string requestPath, string contentType);
    }
}
