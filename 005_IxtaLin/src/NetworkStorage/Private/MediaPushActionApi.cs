/*
 * Holds the endpoint path, API version and JSON method names for push configuration.
 * MediaPushActionClient posts every call to this one path with this one version and picks the
 * operation only by method name.
 */
namespace IxtaLin.NetworkStorage.Private
{
    class MediaPushActionApi
    {
        /// <summary>
        /// A single endpoint serves triggers, targets and actions, so changing this moves every
        /// operation in MediaPushActionClient at once.
        /// </summary>
        internal const string MediaPushActionCgiPath = "/telvonex-cgi/configuration/push";
        /// <summary>
        /// Sent with every request. If the device answers with InvalidApiVersion, ThrowIfError
        /// turns that into a BranenorProtocolException.
        /// </summary>
        internal const string MediaPushActionApiVersion = "0.1";

        // External triggers
        internal const string CreateExternalTriggerMethod = "createExternalTrigger";
        /// <summary>
        /// These strings go on the wire as method names. If a device answers a name with
        /// MethodNotFound, ThrowIfError reports it as a BranenorProtocolException.
        /// </summary>
        internal const string UpdateExternalTriggerMethod = "updateExternalTrigger";
        internal const string ActivateExternalTriggerMethod = "activateExternalTrigger";
        internal const string DeactivateExternalTriggerMethod = "deactivateExternalTrigger";
        internal const string GetExternalTriggersMethod = "getExternalTriggers";
        internal const string DeleteExternalTriggerMethod = "deleteExternalTrigger";

        // Push targets
        internal const string CreatePushTargetMethod = "createPushTarget";
        internal const string UpdatePushTargetMethod = "updatePushTarget";
        internal const string GetPushTargetsMethod = "getPushTargets";
        internal const string DeletePushTargetMethod = "deletePushTarget";

        // Push actions
        internal const string CreatePushActionMethod = "createPushAction";
        internal const string UpdatePushActionMethod = "updatePushAction";
        internal const string GetPushActionsMethod = "getPushActions";
        internal const string DeletePushActionMethod = "deletePushAction";

        // Event-triggered storage
        internal const string CreateEventSubscriptionMethod = "createEventSubscription";
        internal const string UpdateEventSubscriptionMethod = "updateEventSubscription";
        internal const string GetEventSubscriptionsMethod = "getEventSubscriptions";
        internal const string DeleteEventSubscriptionMethod = "deleteEventSubscription";
    }
}
