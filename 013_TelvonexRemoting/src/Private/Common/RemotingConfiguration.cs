/*
 * Supplies this process's local peer Id. The Id is created lazily on the first read of LocalId.
 * OneTimeSetId can preset it, but only before that first read, because the lazy result is fixed
 * once computed.
 */
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Common.Serialization;
using Telvonex.Core.Logging;
using Telvonex.Core.DependencyInjection;
using static Telvonex.Core.Contracts.Parameter;

namespace Telvonex.Remoting.Private.Common;

[SingleInstance]
internal class RemotingConfiguration : IRemotingConfiguration
{
    private readonly Lazy<Id> peerId;
    private Id? idValue;

    public RemotingConfiguration()
    {
        this.peerId = GetId();
    }

    public Id LocalId => peerId.Value;
    Id ILocalId.Id => LocalId;
    public CallContext CurrentCallContext => CallContext.Current!;

    public void OneTimeSetId(Id localId)
    {
        Requires(!peerId.IsValueCreated);
        idValue = localId;
    }

    private Lazy<Id> GetId() => new Lazy<Id>(() =>
    {
        // A preset id is kept; otherwise a new Id() is created and stored.
        idValue ??= new Id();
        return idValue;
    });
}
