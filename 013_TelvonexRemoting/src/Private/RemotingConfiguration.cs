/*
 * Supplies this peer's Id lazily. OneTimeSetId may store an id only while LocalId has not yet been
 * read, which is checked through Parameter.Requires. The first read of LocalId returns the stored
 * id or creates a new one, and the Lazy then caches it, so later changes to idValue have no
 * effect.
 */
using Telvonex.Remoting.Common;
using Telvonex.Core.DependencyInjection;
using System;
using Telvonex.Core.Contracts;

namespace Telvonex.Remoting.Private
{
    [SingleInstance]
    public class RemotingConfiguration : IRemotingConfiguration, IRemoting
    {
        private readonly Lazy<Id> peerId;
        private Id idValue;

        public RemotingConfiguration()
        {
            peerId = GetId();
        }

        public Id LocalId { get { return peerId.Value; } }

        public CallContext CurrentCallContext { get { return CallContext.Current; } }



        public void OneTimeSetId(Id localId)
        {
            Parameter.Requires(!peerId.IsValueCreated);

            idValue = localId;
        }

        private Lazy<Id> GetId()
        {
            return new Lazy<Id>(() =>
            {
                idValue = idValue ?? new Id();
                return idValue;
            });
        }
    }
}
