/*
 * Declares parsing of a URL query string into name-value pairs.
 */
namespace Telvonex.Web;

using System.Collections.Specialized;

public interface IUrlService
{
    NameValueCollection ParseQueryString(string query);
}
