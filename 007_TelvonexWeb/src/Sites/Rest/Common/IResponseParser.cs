/*
 * Reads an HttpResponseMessage asynchronously into a Response<T> for a class type T.
 */
namespace Telvonex.Web.Sites.Rest.Common
{
    public interface IResponseParser
    {
        Task<Response<T>> ReadAndParseAsync<T>(HttpResponseMessage response) where T : class;
    }
}
