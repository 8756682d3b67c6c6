/*
 * Implements the telemetry handler with empty methods, so reports of missing types during
 * deserialization are dropped.
 */
namespace Telvonex.Remoting.Plugins.Private
{
    internal class DefaultRemotingTelemetryHandler : IRemotingTelemetryHandler
    {
        public void MissingTypeDuringDeserialization(string assembly, string type)
        {
        }

        public void MissingTypeDuringRecastDeserialization(string assembly, string type)
        {
        }
    }
}
