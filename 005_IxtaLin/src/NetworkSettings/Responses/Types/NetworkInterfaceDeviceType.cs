/*
 * Lists the kinds of network interface device a response can report: wired, WLAN or bridge.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.NetworkSettings.Responses.Types
{
    /// <summary>
    /// The values are implicit, so Wired is 0, Wlan 1 and Bridge 2; reordering the members changes
    /// them.
    /// </summary>
    public enum NetworkInterfaceDeviceType
    {
        Wired,
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1704:IdentifiersShouldBeSpelledCorrectly",
            MessageId = "Wlan",
            Justification = "Spelling is correct.")]
        Wlan,
        Bridge
    }
}
