/*
 * Version 1.0 decoder API: one CGI path plus method names for capabilities and view configuration.
 */
namespace IxtaLin.Decoder.Private
{
    internal static class DecoderApiV1
    {
        internal const string ApiVersion = "1.0";
        internal const string CgiPath = "/telvonex-cgi/decoder.cgi";
        internal const string GetCapabilitiesMethod = "getCapabilities";
        internal const string SetViewConfigurationMethod = "setViewConfiguration";
    }
}
