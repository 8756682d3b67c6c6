/*
 * Checks a parsed ConnectionBind response without returning a result.
 */
namespace Telvonex.RemoteAccess.Turn.Private.ConnectionBind.Private
{
    interface IConnectionBindResponseVerifier
    {
        void VerifyConnectionBindResponse(TurnResponse turnResponse);
    }
}
