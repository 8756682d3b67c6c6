/*
 * Holds this peer's local Id, which becomes fixed the first time it is read. OneTimeSetId may
 * supply the Id before that read; otherwise the lazy factory creates new Id(null).
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Contracts;

namespace Telvonex.Remoting.Connection.Common
{
    [SingleInstance]
    internal class RemotingConfiguration : IRemotingConfiguration, ILocalId
    {
        private readonly Lazy<Id> peerId;
        private Id idValue;

        public RemotingConfiguration()
        {
            peerId = GetId();
        }

        public Id LocalId => peerId.Value;

        Id ILocalId.Id => LocalId;

        public CallContext CurrentCallContext => CallContext.Current;

        public void OneTimeSetId(Id localId)
        {
            // Passes the check only before LocalId is first read; once the lazy value exists, it
            // no longer reads idValue. A second call before that read replaces the first.
            Parameter.Requires(!peerId.IsValueCreated);
            idValue = localId;
        }

        private Lazy<Id> GetId()
        {
            return new Lazy<Id>(() =>
            {
                idValue = idValue ?? new Id(null);
                return idValue;
            });
        }
    }
}
