/*
 * Per-device outcome of setting exposure parameters, as returned by SetExposureAsync.
 */
namespace Telvonex.Aiv.Windows.Logic
{
    public enum LowLightSettingsResult
    {
        NotApplicable,
        FailedToSetParameters,
        SuccessfullySetParameters,
    }
}
