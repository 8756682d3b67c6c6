/*
 * Two-valued outcome, Ok or Error.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum TnsResult
    {
        Ok,
        Error
    }
}
