/*
 * Fetches the device's event instances and turns the returned XML elements into a topic tree
 * through TopicConverter.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Events;
    using IxtaLin.ActionRules.Services.EventService;
    using System.Collections.Generic;

    internal class GetEventInstances : IGetEventInstances
    {
        private readonly IEventClient eventClient;

        public GetEventInstances(IEventClient eventClient)
        {
            Parameter.RequiresNotNull(eventClient);

            this.eventClient = eventClient;
        }

        public async Task<IList<Topic>> Async(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            // If the response's Any elements are null, ToTopics returns an empty list instead of
            // throwing.
            return TopicConverter.ToTopics((await eventClient.GetEventInstancesAsync(device, ct)).Any);
        }
    }
}
