/*
 * Creates a schedule on a device by converting the domain Schedule into a new scheduled event and
 * adding it through the event client. The id the event client returns is handed back unchanged. An
 * action rule refers to the schedule by that id, and RemoveSchedule takes it to delete the
 * schedule.
 */
namespace IxtaLin.ActionRules.Private
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Schedules;
    using IxtaLin.ActionRules.Services.EventService;
    using Schedule = IxtaLin.ActionRules.Schedules.Schedule;
    using System.Threading;
    using System.Threading.Tasks;

    internal class AddSchedule : IAddSchedule
    {
        private readonly IEventClient eventClient;

        public AddSchedule(IEventClient eventClient)
        {
            Parameter.RequiresNotNull(eventClient, nameof(eventClient));

            this.eventClient = eventClient;
        }

        public async Task<string> Async(BranenorDevice device, Schedule schedule, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));
            Parameter.RequiresNotNull(schedule, nameof(schedule));

            var scheduleId = await this.eventClient.AddScheduledEventAsync(device, ScheduleConverter.ToNewScheduledEvent(schedule), ct);

            return scheduleId;
        }
    }
}
