/*
 * A delegate that receives a reflected method and its arguments and returns an object.
 */
using System.Reflection;

namespace Telvonex.Remoting.Common
{
	public delegate object ProxyInterceptor(MethodInfo methodInfo, object[] parameters);
}
