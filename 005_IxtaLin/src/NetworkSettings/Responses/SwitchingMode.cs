/*
 * Unknown is first, at value 0, so it is the default.
 */
namespace IxtaLin.NetworkSettings.Responses
{
    public enum SwitchingMode
    {
        Unknown,
        Auto,
        Manual,
        None
    }
}
