/*
 * Converts a parsed TurnResponse from a Connect request into a ConnectResult.
 */
namespace Telvonex.RemoteAccess.Turn.Private.Connect.Private
{
    interface IConnectResponseParser
    {
        ConnectResult ParseConnectResponse(TurnResponse turnResponse);
    }
}
