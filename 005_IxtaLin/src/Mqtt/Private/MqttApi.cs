/*
 * Holds the MQTT client CGI path, the API version sent with each request, and the method names
 * that select an operation on that endpoint.
 */
namespace IxtaLin.Mqtt.Private
{
    internal class MqttApi
    {
        internal const string CgiPath = "telvonex-cgi/mqtt/client.cgi";

        internal const string ApiVersion = "1.0";

        internal const string ConfigureClient = "configureClient";
        internal const string ActivateClient = "activateClient";
        internal const string DeactivateClient = "deactivateClient";
        internal const string GetClientStatus = "getClientStatus";
        internal const string GetSupportedVersions = "getSupportedVersions";
    }
}
