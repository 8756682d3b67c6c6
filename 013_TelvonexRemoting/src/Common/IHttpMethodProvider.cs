/*
 * Exposes a sequence of HTTP methods supplied by the implementer.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace Telvonex.Remoting.Common
{
	public interface IHttpMethodProvider
	{
		IEnumerable<HttpMethod> HttpMethods { get; }
	}
}
