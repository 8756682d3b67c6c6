/*
 * Asks the device's action service for its action templates and returns only their template
 * tokens, in the order the service listed them.
 */
namespace IxtaLin.ActionRules.Private
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Contracts;
    using IxtaLin.ActionRules.Services.ActionService;

    internal class GetActionTemplateIds : IGetActionTemplateIds
    {
        private readonly IActionClient actionClient;

        public GetActionTemplateIds(IActionClient actionClient)
        {
            this.actionClient = actionClient;
        }

        public async Task<IList<string>> Async(BranenorDevice device, CancellationToken ct)
        {
            Parameter.RequiresNotNull(device);

            var actionResponse = await actionClient.GetActionTemplatesAsync(device, ct);

            // A null response is treated as a protocol failure rather than as "no templates"; an
            // empty collection still yields an empty list.
            if (actionResponse == null)
            {
                throw new BranenorProtocolException($"Failed to get action templates for {device}.");
            }

            return
                actionResponse
                    .Select(template => template.TemplateToken)
                    .ToList();
        }
    }
}
