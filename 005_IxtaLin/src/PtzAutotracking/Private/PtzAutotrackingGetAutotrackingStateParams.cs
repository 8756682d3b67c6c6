/*
 * Has no members, so Json.NET serializes any instance as an empty object "{}".
 */
namespace IxtaLin.PtzAutotracking.Private
{
    internal class PtzAutotrackingGetAutotrackingStateParams
    {
    }
}
