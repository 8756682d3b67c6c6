/*
 * Wraps the event service for one device at a time, covering event instances, scheduled events and
 * virtual input states.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.ActionRules.Services.EventService;

interface IEventClient
{
    Task<TopicSetType> GetEventInstancesAsync(BranenorDevice device, CancellationToken ct);

    Task<string> AddScheduledEventAsync(BranenorDevice device, NewScheduledEvent newScheduledEvent, CancellationToken ct);

    Task RemoveScheduledEventAsync(BranenorDevice device, string eventId, CancellationToken ct);

    Task<IList<ScheduledEvent>> GetScheduledEventsAsync(BranenorDevice device, CancellationToken ct, ScheduleFilter? scheduleFilter = null);

    /// <summary>
    /// Unlike the service contract, this method takes an unsigned port and does not return the
    /// stateChanged result.
    /// </summary>
    Task ChangeVirtualInputStateAsync(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct);
}
