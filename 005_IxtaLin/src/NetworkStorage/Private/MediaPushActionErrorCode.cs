/*
 * Codes 1 to 6 match PastEventPullErrorCode and PastMediaPullErrorCode by name and value. Codes 7
 * to 13 cover missing ids, activation and unsupported values.
 */
namespace IxtaLin.NetworkStorage.Private
{
    internal enum MediaPushActionErrorCode
    {
        InvalidContentType = 1,
        InvalidJsonFormat = 2,
        InvalidJsonValue = 3,
        InternalError = 4,
        InvalidApiVersion = 5,
        MethodNotFound = 6,
        TriggerIdNotFound = 7,
        TargetIdNotFound = 8,
        ActionIdNotFound = 9,
        EventSubscriptionIdNotFound = 10,
        ActivateTrigger = 11,
        DeactivateTrigger = 12,
        UnsupportedValue = 13
    }
}
