/*
 * Exposes the device event service as task-based operations behind IEventClient. Each method
 * checks its arguments, writes a debug log line naming the matching EventClient operation, and
 * then hands the asyncCallHandler four things: the device, a lambda that makes one synchronous
 * EventClient call, the provider's Provide method for getting a client, and the cancellation
 * token. Both collaborators are set once in the constructor and shared by every call.
 */
namespace IxtaLin.ActionRules.Private.EventService {
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.Threading;
    using IxtaLin.ActionRules.Services.EventService;


    internal class EventTaskClient : IEventClient {
        private readonly EventClientProvider eventClientProvider;
        private readonly IAsyncCallHandler asyncCallHandler;
        
        public EventTaskClient(EventClientProvider eventClientProvider, IAsyncCallHandler asyncCallHandler) {
            Parameter.RequiresNotNull(eventClientProvider);

            this.eventClientProvider = eventClientProvider;
            this.asyncCallHandler = asyncCallHandler;
        }
        
        public Task<TopicSetType> GetEventInstancesAsync(BranenorDevice device, CancellationToken ct) {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(EventClient.GetEventInstances)} {device}");
            // Provide is passed as a method group and not invoked, so no client is created in this
            // method itself.
            return this.asyncCallHandler.CallAsync(
                device,
                client => client.GetEventInstances(),
                this.eventClientProvider.Provide,
                ct);
        }

        public Task<string> AddScheduledEventAsync(BranenorDevice device, NewScheduledEvent newScheduledEvent, CancellationToken ct) {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(newScheduledEvent);
            Log.Debug($"{nameof(EventClient.AddScheduledEvent)} {device}");
            return this.asyncCallHandler.CallAsync(
                device,
                client => client.AddScheduledEvent(newScheduledEvent),
                this.eventClientProvider.Provide,
                ct);
        }

        public Task RemoveScheduledEventAsync(BranenorDevice device, string eventId, CancellationToken ct) {
            Parameter.RequiresNotNull(device);
            Parameter.RequiresNotNull(eventId);
            // The event id is logged together with the device so a removal can be matched to the
            // id that AddScheduledEventAsync returned.
            Log.Debug($"{nameof(EventClient.RemoveScheduledEvent)} {device} {eventId}");
            return this.asyncCallHandler.CallAsync(
                device,
                client => client.RemoveScheduledEvent(eventId),
                this.eventClientProvider.Provide,
                ct);
        }

        public async Task<IList<ScheduledEvent>> GetScheduledEventsAsync(BranenorDevice device, CancellationToken ct, ScheduleFilter scheduleFilter = null) {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(EventClient.GetScheduledEvents)} {device}");
            // Awaiting here lets the ScheduledEvent array from EventClient.GetScheduledEvents be
            // returned as an IList, and a null filter is passed to the service unchanged.
            var events = await this.asyncCallHandler.CallAsync(
                device,
                client => client.GetScheduledEvents(scheduleFilter),
                this.eventClientProvider.Provide,
                ct);
            return events;
        }

        public Task ChangeVirtualInputStateAsync(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct) {
            Parameter.RequiresNotNull(device);
            Log.Debug($"{nameof(EventClient.ChangeVirtualInputState)} {device} {virtualPort} {state}");
            // In an unchecked context the uint-to-int cast wraps large ports, so 4294967295
            // becomes -1. The service's bool result is not returned to callers.
            return this.asyncCallHandler.CallAsync(
                device,
                client => client.ChangeVirtualInputState((int) virtualPort, state),
                this.eventClientProvider.Provide,
                ct);
        }
    }
}
