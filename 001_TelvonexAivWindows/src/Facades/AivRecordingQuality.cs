/*
 * Recording quality levels, with Undefined as the default zero value.
 */
namespace Telvonex.Aiv.Windows.Facades
{
    public enum AivRecordingQuality
    {
        Undefined,
        Low,
        Medium,
        High,
    }
}
