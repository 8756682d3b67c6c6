/*
 * Exposes the local Id and the current CallContext; the configuration variant adds setting that Id
 * once.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting
{
    public interface IRemoting
    {
        Id LocalId { get; }
        CallContext CurrentCallContext { get; }
    }

    public interface IRemotingConfiguration : IRemoting
    {
        void OneTimeSetId(Id localId);
    }
}
