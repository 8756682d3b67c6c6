using System;
using System.Reflection;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// Interfaces providing a way to modify exceptions retrieved from remote agents.
	/// </summary>
	public interface IExceptionInterceptor
	{
		/// <summary>
		/// Intercepts an exception remote call.
		/// </summary>
		/// <param name="exception">Exception to intercept</param>
		/// <returns>Substituted exception for the original one, or null if no intercepting is done.</returns>
		Exception Intercept(Exception exception);

		/// <summary>
		/// Intercepts an exception retrieved from a specific remote method call.
		/// </summary>
		/// <param name="methodInfo">Remote method</param>
		/// <param name="exception">Explanation of what went wrong when calling remote method</param>
		/// <returns>Substituted exception for the original one, or null if no intercepting is done. </returns>
		Exception Intercept(MethodInfo methodInfo, Exception exception);
	}
}
