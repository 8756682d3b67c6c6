/*
 * Empty common base type for the incoming TURN result and message classes.
 */
namespace Telvonex.RemoteAccess.Turn
{
	internal class TurnMessage
	{
	}
}
