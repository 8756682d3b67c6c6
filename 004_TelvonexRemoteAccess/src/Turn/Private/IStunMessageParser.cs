/*
 * Parses a raw STUN message byte array into a TurnResponse.
 */
namespace Telvonex.RemoteAccess.Turn.Private
{
    internal interface IStunMessageParser
    {
        TurnResponse Parse(byte[] message);
    }
}
