namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IAddActionRule
    {
        Task Async(BranenorDevice device, ActionRule actionRule, CancellationToken ct);
    }
}
