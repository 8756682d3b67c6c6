using IxtaLin.Common.Net;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace IxtaLin.ActionRules.Private.EventService
{
    /// <summary>
    /// Interface containing all the functions that need to be mocked for unit testing of the <see cref="EventClient"/> class
    /// </summary>
    internal interface IEventClient
    {
        /// <summary>
        /// Obtains all event instances.
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Event instances</returns>
        Task<TopicSetType> GetEventInstancesAsync(BranenorDevice device, CancellationToken ct);

        /// <summary>
        /// Creates a new scheduled event
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="newScheduledEvent">The new scheduled event</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The scheduled event identifier</returns>
        Task<string> AddScheduledEventAsync(BranenorDevice device, NewScheduledEvent newScheduledEvent, CancellationToken ct);

        /// <summary>
        /// Removes a scheduled event
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="eventId">The scheduled event identifier</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task</returns>
        Task RemoveScheduledEventAsync(BranenorDevice device, string eventId, CancellationToken ct);

        /// <summary>
        /// Get all existing scheduled events.
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="scheduleFilter">Filter for the schedule</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>The scheduled events</returns>
        Task<IList<ScheduledEvent>> GetScheduledEventsAsync(BranenorDevice device, CancellationToken ct, ScheduleFilter scheduleFilter = null);

        /// <summary>
        /// Changes the state of a virtual input on the device
        /// </summary>
        /// <param name="device">The <see cref="BranenorDevice"/> object</param>
        /// <param name="virtualPort">The virtual port</param>
        /// <param name="state">The new state</param>
        /// <param name="ct">Cancellation token</param>
        /// <returns>Task</returns>
        Task ChangeVirtualInputStateAsync(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct);
    }
}
