using System.Collections.Generic;
using System.Reflection;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// Exposes two separate read-only assembly lists, one base and one extended, for
	/// deserialization.
	/// </summary>
	public interface IRemotingSerializerConfiguration
	{
		/// <summary>
		/// Returns the valid assemblies containing types that may be deserialized. 
		/// </summary>
		IReadOnlyList<Assembly> ValidAssemblies { get; }

		/// <summary>
		/// Returns extended set of valid assemblies. 
		/// </summary>
		IReadOnlyList<Assembly> ExtendedValidAssemblies { get; }
	}
}
