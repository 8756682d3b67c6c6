/*
 * Names the MQTT error codes. Unknown is 0, so an unset or default value reads as Unknown.
 */
namespace IxtaLin.Mqtt
{
    public enum MqttErrorCode
    {
        Unknown = 0,
        InternalError = 1100,
        ApiVersionNotSupported = 2100,
        InvalidJsonFormat = 2101,
        MethodNotSupported = 2102,
        RequiredParameterMissingOrInvalid = 2103,
        InvalidParameterValue = 2104,
        AuthorizationFailure = 2105,
        RequestSizeTooLarge = 2106
    }
}
