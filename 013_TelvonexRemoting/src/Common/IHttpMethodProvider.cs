using System.Collections.Generic;
using System.Net.Http;

namespace Telvonex.Remoting.Common
{
	internal interface IHttpMethodProvider
	{
		IEnumerable<HttpMethod> HttpMethods { get; }
	}
}
