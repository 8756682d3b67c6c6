/*
 * Public configuration listing the assemblies the serializer knows about.
 */
using System.Collections.Generic;
using System.Reflection;

namespace Telvonex.Remoting.Connection.Serializing
{
	public interface ISerializerConfiguration
	{
		IEnumerable<Assembly> KnownAssemblies { get; }
	}
}
