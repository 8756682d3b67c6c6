using System;
using System.Collections.Generic;
using System.Reflection;
using JetBrains.Annotations;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// Interfaces providing a way to intercept call results.
	/// </summary>
	public interface ICallResultInterceptor
	{
		/// <summary>
		/// Intercepts call result.
		/// </summary>
		/// <param name="responseTime">Represents the response-time (in milliseconds) from where the remote call was invoked, till the result is received, and deserialized.</param>
		/// <param name="paramInfo">Dictionary of parameter size(bytes) by name. This is the request size.</param>
		/// <param name="exception">The call exception, or null if the call succeeded.</param>
		void Intercept(MethodInfo method, int responseTime, IDictionary<string, int> paramInfo, [CanBeNull] Exception exception);
	}
}
