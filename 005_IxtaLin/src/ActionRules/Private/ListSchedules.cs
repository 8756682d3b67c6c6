/*
 * Reads the device's scheduled events from the event service and converts each one into a
 * Schedule.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Schedules;
    using IxtaLin.ActionRules.Services.EventService;
    using Schedule = IxtaLin.ActionRules.Schedules.Schedule;

    internal class ListSchedules : IListSchedules
    {
        private readonly IEventClient eventClient;

        public ListSchedules(IEventClient eventClient)
        {
            Parameter.RequiresNotNull(eventClient);

            this.eventClient = eventClient;
        }

        public async Task<IList<Schedule>> Async(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // A null service response is not turned into an empty list. It reaches the
            // RequiresNotNull check inside ToSchedules.
            return ScheduleConverter.ToSchedules(await eventClient.GetScheduledEventsAsync(device, ct));
        }
    }
}
