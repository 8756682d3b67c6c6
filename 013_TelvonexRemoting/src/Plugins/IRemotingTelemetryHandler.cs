/*
 * Declares callbacks that report an assembly and type name missing during deserialization or
 * recast deserialization.
 */
namespace Telvonex.Remoting.Plugins
{
	public interface IRemotingTelemetryHandler
	{
		void MissingTypeDuringDeserialization(string assembly, string type);
		void MissingTypeDuringRecastDeserialization(string assembly, string type);
	}
}
