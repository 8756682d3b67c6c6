namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// A step ActionRuleClient runs.
    /// </summary>
    internal interface IRemoveSchedule
    {
        Task Async(BranenorDevice device, string scheduleId, CancellationToken ct);
    }
}
