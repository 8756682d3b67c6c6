/*
 * Sends a CreatePermission request, through SendAsync, which returns a CreatePermissionResult, or
 * WriteAsync, whose task returns no result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.RemoteAccess.Turn.Private.CreatePermissions
{
    interface ICreatePermissionRequestSender
    {
        Task<CreatePermissionResult> SendAsync(CreatePermissionRequest connectRequest, CancellationToken ct);

        Task WriteAsync(CreatePermissionRequest connectRequest, CancellationToken ct);
    }
}
