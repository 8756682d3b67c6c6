/*
 * Runs door-control calls against a device through two web service callers, one for
 * DoorControlPort and one for TelvonexDoorControlPort. Reading doors tries the Telvonex port first
 * and retries on the plain port after a protocol error. Listing configurations uses only the
 * Telvonex port. Access, lock and unlock use only the plain port. Wire responses are mapped back
 * through Convert.To.
 */
namespace IxtaLin.AccessControl.Private.DoorControlService
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Telvonex.Core.Logging;
    using IxtaLin.Common.WebServices;

    internal class DoorControlClient : IDoorControlClient
    {
        public DoorControlClient(
            IBranenorWebServiceCaller<DoorControlPort> doorControlCaller,
            IBranenorWebServiceCaller<TelvonexDoorControlPort> telvonexDoorControlCaller)
        {
            this.doorControlCaller = doorControlCaller;
            this.telvonexDoorControlCaller = telvonexDoorControlCaller;
        }

        public async Task<GetDoorsResponse> GetDoorsAsync(
            BranenorDevice device,
            IEnumerable<string> tokens,
            CancellationToken ct)
        {
            try
            {
                // tokens is enumerated here and may be enumerated again in the fallback, so
                // callers must pass a sequence that can be read twice.
                var telvonexDoorsResponse = await this.telvonexDoorControlCaller.CallAsync(doorControlService => doorControlService.GetDoor(new GetDoorRequest1(tokens.ToArray())), device, ct);
                return Convert.To(telvonexDoorsResponse);
            }
            catch (BranenorProtocolException e)
            {
                // Only BranenorProtocolException triggers the retry on the plain port; any other
                // exception, including cancellation, propagates unchanged.
                Log.Debug($"GetDoor {e.GetType()}: {e.Message}");
                var doorsResponse = await this.doorControlCaller.CallAsync(doorControlService => doorControlService.GetDoor(new GetDoorRequest(tokens.ToArray())), device, ct);
                return Convert.To(doorsResponse);
            }
        }

        public async Task<GetDoorConfigurationsResponse> GetDoorConfigurationListAsync(
            BranenorDevice device,
            CancellationToken ct)
        {
            // A single request with arguments 100 and null is sent, and no follow-up call is made
            // for further results.
            var response = await this.telvonexDoorControlCaller.CallAsync(
                doorControlService => doorControlService.GetDoorConfigurationList(
                    new GetDoorConfigurationListRequest(100, null)),
                device,
                ct);
            return Convert.To(response);
        }

        public async Task AccessDoorAsync(
            BranenorDevice device,
            IxtaLin.AccessControl.AccessDoorRequest request,
            CancellationToken ct)
        {
            // The caller's request is converted to the wire request type before sending; the
            // response is discarded.
            await this.doorControlCaller.CallAsync(
                dc => dc.AccessDoor(Convert.To(request)),
                device,
                ct);
        }

        public async Task LockDoorAsync(
            BranenorDevice device,
            LockDoorRequest request,
            CancellationToken ct)
        {
            // Only the request's Token is forwarded; the second argument is null and the extension
            // is empty.
            await this.doorControlCaller.CallAsync(
                dc => dc.LockDoor(request.Token, null, new LockDoorExtension()),
                device,
                ct);
        }

        public async Task UnlockDoorAsync(
            BranenorDevice device,
            UnlockDoorRequest request,
            CancellationToken ct)
        {
            await this.doorControlCaller.CallAsync(
                dc => dc.UnlockDoor(request.Token, null, new UnlockDoorExtension()),
                device,
                ct);
        }

        private readonly IBranenorWebServiceCaller<DoorControlPort> doorControlCaller;
        private readonly IBranenorWebServiceCaller<TelvonexDoorControlPort> telvonexDoorControlCaller;
    }
}
