/*
 * Unknown is pinned at 99, while the other members count up from 0 to 5.
 */
namespace IxtaLin.Nvr.Poe
{
    public enum PortStatusCode
    {
        NotConnected,
        ConnectedPoe,
        ConnectedNoPoe,
        Disabled,
        ErrorPowerBudgetExceeded,
        ErrorOther,
        Unknown = 99
    }
}
