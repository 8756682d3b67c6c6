/*
 * Exposes public entry points that each return one remoting interface (client, server, combined
 * remoting or configuration) obtained from TypeResolver.Resolve, so callers get instances without
 * naming the implementing types.
 */
using Telvonex.Remoting.Private.Common;

namespace Telvonex.Remoting
{
    public static class Factory
    {
        public static IRemotingClient ProvideRemotingClient()
        {
            return TypeResolver.Resolve<IRemotingClient>();
        }

        public static IRemotingServer ProvideRemotingServer()
        {
            return TypeResolver.Resolve<IRemotingServer>();
        }

        public static IRemoting ProvideRemoting()
        {
            return TypeResolver.Resolve<IRemoting>();
        }

        public static IRemotingConfiguration ProvideRemotingConfiguration()
        {
            return TypeResolver.Resolve<IRemotingConfiguration>();
        }
    }
}
