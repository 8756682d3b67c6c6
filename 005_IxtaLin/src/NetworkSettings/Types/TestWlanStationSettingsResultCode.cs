/*
 * Only the first value is set explicitly. The rest count up from it, so AuthenticationFailed is 1
 * and InterruptedByInterfaceChange is 4. Unlike the other Types enums, it carries no JsonConverter
 * attribute.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.NetworkSettings.Types
{
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Wlan", Justification = "Spelling is correct.")]
    public enum TestWlanStationSettingsResultCode
    {
        AuthenticationSuccessful = 0,
        AuthenticationFailed,
        TimeoutConnectingToAccessPoint,
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "Wlan", Justification = "Spelling is correct.")]
        WlanStationConfigurationChanged,
        InterruptedByInterfaceChange
    }
}
