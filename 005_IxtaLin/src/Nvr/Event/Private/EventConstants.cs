/*
 * Holds the NVR CGI path for setting events enabled, its mac and enabled parameter names, and the
 * yes and no values.
 */
namespace IxtaLin.Nvr.Event.Private;

internal static class EventConstants
{
    internal const string SetEventsEnabled = "telvonex-cgi/nvr/device/seteventsenabled.cgi";
    internal const string Mac = "mac";
    internal const string Enabled = "enabled";
    internal const string Yes = "yes";
    internal const string No = "no";
}
