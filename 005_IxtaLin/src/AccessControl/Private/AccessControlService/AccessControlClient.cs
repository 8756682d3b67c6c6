/*
 * Reads a device's access point list by trying telvonexPacsCaller first and falling back to
 * pacsCaller when that call throws a BranenorProtocolException. Each port returns its own response
 * type, and Convert.To maps either one to the same GetAccessPointsResponse, so callers get one
 * shape whichever port answered.
 */
using System;
using System.Threading.Tasks;
using Telvonex.Core.Logging;
using IxtaLin.Common.WebServices;
using IxtaLin.AccessControl.Services.AccessControlService;

namespace IxtaLin.AccessControl.Private.AccessControlService
{
    class AccessControlClient : IAccessControlClient
    {
        private readonly IxtaLin.Common.WebServices.IBranenorWebServiceCaller<PACSPort> pacsCaller;
        private readonly IxtaLin.Common.WebServices.IBranenorWebServiceCaller<PACSTelvonexPort> telvonexPacsCaller;
        public AccessControlClient(IBranenorWebServiceCaller<PACSPort> pacsCaller, IBranenorWebServiceCaller<PACSTelvonexPort> telvonexPacsCaller)
        {
            this.pacsCaller = pacsCaller;
            this.telvonexPacsCaller = telvonexPacsCaller;
        }

        public async Task<GetAccessPointsResponse> GetAccessPointsAsync(BranenorDevice device, System.Threading.CancellationToken ct)
        {
            try
            {
                // One call is made with the arguments 100 and null, and no further request follows
                // whatever the device returns.
                GetAccessPointListResponse1 response = await telvonexPacsCaller.CallAsync(p => p.GetAccessPointList(
                    new GetAccessPointListRequest1(100, null)), device, ct);
                return Convert.To(response);
            } catch (BranenorProtocolException pex)
            {
                // Only protocol exceptions trigger the fallback; any other exception, and any
                // failure of the second call, reaches the caller.
                Log.Debug($"GetAccessPointList {pex.GetType()}: {pex.Message}");
                GetAccessPointListResponse response = await pacsCaller.CallAsync(p => p.GetAccessPointList(
                    new GetAccessPointListRequest(100, null)), device, ct);
                return Convert.To(response);
            }
        }
    }
}
