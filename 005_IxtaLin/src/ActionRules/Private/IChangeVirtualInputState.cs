/*
 * Single-method contract that sets a numbered virtual input port on a device to the given boolean
 * state.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IChangeVirtualInputState
    {
        Task Async(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct);
    }
}
