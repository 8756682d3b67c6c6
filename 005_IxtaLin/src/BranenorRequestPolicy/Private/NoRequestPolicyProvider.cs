/*
 * Returns a new pass-through policy in an already completed task for any device, ignoring both the
 * device and the token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.BranenorRequestPolicy.Private
{
    internal class NoRequestPolicyProvider : IBranenorRequestPolicyProvider
    {
        public Task<IBranenorRequestPolicy> CreateRequestPolicyAsync(BranenorDevice branenorDevice, CancellationToken ct)
        {
            return Task.FromResult<IBranenorRequestPolicy>(new NoRequestPolicy());
        }
    }
}
