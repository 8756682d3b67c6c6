/*
 * Gathers the absolute CGI paths for the three PoE requests, the XML element names read from their
 * replies, and the lowercase query parameter names sent with the port-mode requests.
 */
namespace IxtaLin.Nvr.Poe.Private
{
    internal class PoeConstants
    {
        public const string GetPoePortsStatusCgiString = "/telvonex-cgi/nvr/poe/getportstatuses.cgi";
        public const string GetPortModeCgiPath = "/telvonex-cgi/nvr/poe/getportmode.cgi";
        public const string SetPortModeCgiPath = "/telvonex-cgi/nvr/poe/setportmode.cgi";

        /// <summary>
        /// Elements of the status reply: the success marker, one PortStatus element per port, and
        /// the fields read inside each one.
        /// </summary>
        public const string GetPortStatusesSuccessElement = "GetPortStatusesSuccess";
        public const string GetPortStatusElement = "PortStatus";
        public const string PortElement = "Port";
        public const string StatusCodeElement = "StatusCode";
        public const string DescriptionElement = "Description";
        public const string ExtraInfoElement = "Extra";
        public const string ClassPowerLimitElement = "ClassPowerLimit";

        public const string GetPortModeSuccessElement = "GetPortModeSuccess";
        public const string EnabledElement = "Enabled";
        public const string Port = "port";
        public const string Enabled = "enabled";
    }
}
