/*
 * Sets the state of one numbered virtual input on a device by passing the port and state straight
 * to the event client. It checks only that the device is not null and returns the event client's
 * own task.
 */
namespace IxtaLin.ActionRules.Private
{
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.EventService;
    using System.Threading;
    using System.Threading.Tasks;

    internal class ChangeVirtualInputState : IChangeVirtualInputState
    {
        private readonly IEventClient eventClient;

        public ChangeVirtualInputState(IEventClient eventClient)
        {
            Parameter.RequiresNotNull(eventClient, nameof(eventClient));

            this.eventClient = eventClient;
        }

        public Task Async(BranenorDevice device, uint virtualPort, bool state, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device, nameof(device));

            return this.eventClient.ChangeVirtualInputStateAsync(device, virtualPort, state, ct);
        }
    }
}
