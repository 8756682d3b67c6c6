/*
 * Removes one scheduled event, identified by its id, from the device's event service after
 * checking both arguments for null.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.EventService;

    internal class RemoveSchedule : IRemoveSchedule
    {
        private readonly IEventClient eventClient;

        public RemoveSchedule(IEventClient eventClient)
        {
            Parameter.RequiresNotNull(eventClient);

            this.eventClient = eventClient;
        }

        public async Task Async(BranenorDevice device, string scheduleId, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(scheduleId, nameof(scheduleId));

            // Only the id is sent; no lookup is made first to confirm that the schedule exists.
            await eventClient.RemoveScheduledEventAsync(device, scheduleId, ct);
        }
    }
}
