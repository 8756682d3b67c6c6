using System;
using System.Reflection;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// <para>Provides means of intercepting and modifying remote calls on client-side before they are dispatched.</para>
	/// </summary>
	/// <remarks>
	/// This can for instance be used in cases where you need to extend the paramater set used for explicit authentication. In this way, all inter-component calls could benefit from a parameter extension - e.g. session context.
	/// However, this should be used restrictively, as it - generally speaking - might introduce messy coupling between components.
	/// </remarks>
	public interface IRemoteCallInterceptor
	{
		/// <summary>
		/// Intercepts a remote call, before actual dispatch of request is made.
		/// </summary>
		void Intercept(Type targetType, MethodInfo method);
	}
}
