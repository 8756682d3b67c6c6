/*
 * Maps between the event service's scheduled-event types and the library's Schedule model, in both
 * directions. Incoming events keep their id, name and iCalendar text. Outgoing events are built
 * with a fixed iCalendar dialect.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Schedules;
    using IxtaLin.ActionRules.Services.EventService;
    using Schedule = IxtaLin.ActionRules.Schedules.Schedule;

    internal static class ScheduleConverter
    {
        internal static Schedule ToSchedule(ScheduledEvent schedule)
        {
            Parameter.RequiresNotNull(schedule, nameof(schedule));

            // Only the iCalendar value is carried over; the dialect of the received event is not
            // read.
            return new Schedule(schedule.EventID, schedule.Name, schedule.Schedule.ICalendar.Value);
        }

        internal static IList<Schedule> ToSchedules(IEnumerable<ScheduledEvent> schedules)
        {
            Parameter.RequiresNotNull(schedules, nameof(schedules));

            // Each element goes through ToSchedule, so a null entry fails that method's null
            // check.
            return schedules.Select(ToSchedule).ToList();
        }

        internal static NewScheduledEvent ToNewScheduledEvent(Schedule schedule)
        {
            Parameter.RequiresNotNull(schedule, nameof(schedule));

            // Id, name and schedule definition map one-to-one onto the fields that ToSchedule
            // reads back, so a round trip keeps all three.
            return new NewScheduledEvent
            {
                EventID = schedule.Id,
                Name = schedule.Name,
                Schedule = new Services.EventService.Schedule
                {
                    ICalendar = new ICalendar
                    {
                        Dialect = "http://www.telvonex.com/branenor/ws/ical1",
                        Value = schedule.ScheduleDefinition
                    }
                }
            };
        }

        internal static IList<NewScheduledEvent> ToNewScheduledEvents(IEnumerable<Schedule> schedules)
        {
            Parameter.RequiresNotNull(schedules, nameof(schedules));

            return schedules.Select(schedule => ToNewScheduledEvent(schedule)).ToList();
        }
    }
}
