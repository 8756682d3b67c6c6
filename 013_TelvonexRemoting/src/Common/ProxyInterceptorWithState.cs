/*
 * Same shape as ProxyInterceptor, plus an extra caller-supplied state object.
 */
using System.Reflection;

namespace Telvonex.Remoting.Common
{
	public delegate object ProxyInterceptorWithState(MethodInfo methodInfo, object[] parameters, object callState);
}
