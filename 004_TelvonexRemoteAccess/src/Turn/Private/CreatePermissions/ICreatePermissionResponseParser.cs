/*
 * Recognises CreatePermission responses among TurnProtocolMessages, and ParseConnectResponse
 * converts one into a CreatePermissionResult.
 */
namespace Telvonex.RemoteAccess.Turn.Private.CreatePermissions
{
    interface ICreatePermissionResponseParser
    {
        bool IsCreatePermissionResponse(TurnProtocolMessage message);

        CreatePermissionResult ParseConnectResponse(TurnProtocolMessage turnResponse);
    }
}
