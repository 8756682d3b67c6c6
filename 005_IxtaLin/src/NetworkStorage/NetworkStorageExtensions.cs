/*
 * Request payloads that Newtonsoft.Json turns into JSON bodies for three queries: push actions,
 * external triggers and push targets. Each property is an optional filter, and
 * NullValueHandling.Ignore drops any null property from the output, so a filter the caller leaves
 * unset is simply absent from the body. Values are fixed at construction through get-only
 * properties; the one exception is the settable Enabled on the push-actions request.
 */
using Newtonsoft.Json;
using System;

namespace IxtaLin.NetworkStorage
{
    // Payload.

    public class GetPushActionsRequest
    {
        /// <summary>
        /// Every parameter defaults to null, so callers name only the filters they need; each list
        /// reference is stored as passed, without a copy.
        /// </summary>
        public GetPushActionsRequest(
            System.Collections.Generic.IReadOnlyList<string> mediaProducers = null,
            System.Collections.Generic.IReadOnlyList<string> streamProfiles = null,
            System.Collections.Generic.IReadOnlyList<System.Guid> triggerIds = null,
            System.Collections.Generic.IReadOnlyList<System.Guid> targetIds = null,
            System.Collections.Generic.IReadOnlyList<int> preBufferLengths = null,
            System.Collections.Generic.IReadOnlyList<int> postBufferLengths = null)
        {
            MediaProducers = mediaProducers;
            StreamProfiles = streamProfiles;
            TriggerIds = triggerIds;
            TargetIds = targetIds;
            PreBufferLengths = preBufferLengths;
            PostBufferLengths = postBufferLengths;
        }

        /// <summary>
        /// Only null is omitted: an empty list is still written, as "mediaProducers":[], which
        /// sends an empty filter rather than no filter.
        /// </summary>
        [JsonProperty("mediaProducers", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<string> MediaProducers { get; }

        [JsonProperty("streamProfiles", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<string> StreamProfiles { get; }

        [JsonProperty("triggerIds", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<System.Guid> TriggerIds { get; }

        [JsonProperty("targetIds", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<System.Guid> TargetIds { get; }

        /// <summary>
        /// Enabled is not a constructor parameter, so it must be set with an object initializer or
        /// afterwards; if it stays null it is left out of the JSON.
        /// </summary>
        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; set; }

        [JsonProperty("preBufferLengths", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<int> PreBufferLengths { get; }

        [JsonProperty("postBufferLengths", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<int> PostBufferLengths { get; }
    }


    public class GetExternalTriggersRequest
    {
        /// <summary>
        /// The two bool? filters have three states: null omits the key, while false is written as
        /// "enabled":false.
        /// </summary>
        public GetExternalTriggersRequest(
            bool? enabled = null,
            System.Collections.Generic.IReadOnlyList<System.Guid> associatedActions = null,
            bool? activated = null)
        {
            Enabled = enabled;
            AssociatedActions = associatedActions;
            Activated = activated;
        }

        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }

        [JsonProperty("associatedActions", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<System.Guid> AssociatedActions { get; }

        [JsonProperty("activated", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Activated { get; }
    }

    public class GetPushTargetsRequest
    {
        /// <summary>
        /// For example, passing only destinations: new[] { "a" } produces {"destinations":["a"]},
        /// because the null associatedActions is skipped.
        /// </summary>
        public GetPushTargetsRequest(
            System.Collections.Generic.IReadOnlyList<string> destinations = null,
            System.Collections.Generic.IReadOnlyList<System.Guid> associatedActions = null)
        {
            Destinations = destinations;
            AssociatedActions = associatedActions;
        }

        [JsonProperty("destinations", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<string> Destinations { get; }

        [JsonProperty("associatedActions", NullValueHandling = NullValueHandling.Ignore)]
        public System.Collections.Generic.IReadOnlyList<System.Guid> AssociatedActions { get; }
    }
}
