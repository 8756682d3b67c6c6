/*
 * Immutable holder of a server id, a server key and a password, each checked on construction to be
 * neither null nor white space.
 */
using Telvonex.Core.Contracts;
using JetBrains.Annotations;

namespace Telvonex.Web.Unil
{
    public class CreateRalnonoServerUserParameters
    {
        public CreateRalnonoServerUserParameters([NotNull] string serverId, [NotNull] string serverKey, [NotNull] string password)
        {
            // The checks run before any assignment, so a rejected argument throws and no instance
            // is built.
            Parameter.RequiresNotNullOrWhiteSpace(serverId);
            Parameter.RequiresNotNullOrWhiteSpace(serverKey);
            Parameter.RequiresNotNullOrWhiteSpace(password);

            ServerId = serverId;
            ServerKey = serverKey;
            Password = password;
        }

        public string ServerId { get; }

        public string ServerKey { get; }

        public string Password { get; }
    }
}
