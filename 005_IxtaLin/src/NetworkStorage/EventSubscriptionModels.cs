/*
 * Defines the request and response shapes for listing, creating, updating and deleting event
 * subscriptions, serialized with Newtonsoft.Json under camelCase key names. Each type is
 * immutable, and its values are set only through its constructor. Because none of these types has
 * a parameterless constructor, Json.NET reads them by calling that constructor and matching its
 * parameters to JSON keys by name. Optional inputs marked to ignore nulls are left out of the JSON
 * entirely rather than sent as null.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace IxtaLin.NetworkStorage
{
    /// <summary>
    /// Describes one subscription in a listing. None of its properties ignores nulls, so a null
    /// Description, EventList or Enabled is written as an explicit JSON null.
    /// </summary>
    public class EventSubscriptionItem
    {
        public EventSubscriptionItem(Guid eventSubscriptionId, string description, Guid targetId, IReadOnlyList<string> eventList, bool? enabled)
        {
            EventSubscriptionId = eventSubscriptionId;
            Description = description;
            TargetId = targetId;
            EventList = eventList;
            Enabled = enabled;
        }

        [JsonProperty("eventSubscriptionId")]
        public Guid EventSubscriptionId { get; }

        [JsonProperty("description")]
        public string Description { get; }

        [JsonProperty("targetId")]
        public Guid TargetId { get; }

        [JsonProperty("eventList")]
        public IReadOnlyList<string> EventList { get; }

        [JsonProperty("enabled")]
        public bool? Enabled { get; }
    }

    public class GetEventSubscriptionsRequest
    {
        /// <summary>
        /// Every filter defaults to null and is then omitted, so a request built with no arguments
        /// serializes to an empty object {}.
        /// </summary>
        public GetEventSubscriptionsRequest(IReadOnlyList<Guid> targetIds = null, IReadOnlyList<string> eventList = null, bool? enabled = null)
        {
            TargetIds = targetIds;
            EventList = eventList;
            Enabled = enabled;
        }

        [JsonProperty("targetIds", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<Guid> TargetIds { get; }

        [JsonProperty("eventList", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> EventList { get; }

        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }
    }

    public class GetEventSubscriptionsResponse
    {
        /// <summary>
        /// Items is stored as given, so a null list stays null.
        /// </summary>
        public GetEventSubscriptionsResponse(IReadOnlyList<EventSubscriptionItem> items)
        {
            Items = items;
        }
        [JsonProperty("items")]
        public IReadOnlyList<EventSubscriptionItem> Items { get; }
    }

    public class CreateEventSubscriptionRequest
    {
        /// <summary>
        /// TargetId and Description are always written, and a null Description appears as a JSON
        /// null. An omitted EventList or Enabled leaves no key at all.
        /// </summary>
        public CreateEventSubscriptionRequest(Guid targetId, string description, IReadOnlyList<string> eventList = null, bool? enabled = null)
        {
            TargetId = targetId;
            Description = description;
            EventList = eventList;
            Enabled = enabled;
        }

        [JsonProperty("targetId")]
        public Guid TargetId { get; }

        [JsonProperty("description")]
        public string Description { get; }

        [JsonProperty("eventList", NullValueHandling = NullValueHandling.Ignore)]
        public IReadOnlyList<string> EventList { get; }

        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }
    }

    public class CreateEventSubscriptionResponse
    {
        public CreateEventSubscriptionResponse(Guid eventSubscriptionId)
        {
            EventSubscriptionId = eventSubscriptionId;
        }
        [JsonProperty("eventSubscriptionId")]
        public Guid EventSubscriptionId { get; }
    }

    public class DeleteEventSubscriptionRequest
    {
        public DeleteEventSubscriptionRequest(Guid eventSubscriptionId)
        {
            EventSubscriptionId = eventSubscriptionId;
        }
        [JsonProperty("eventSubscriptionId")]
        public Guid EventSubscriptionId { get; }
    }

    public class UpdateEventSubscriptionRequest
    {
        /// <summary>
        /// Only EventSubscriptionId is required. Description, TargetId and Enabled are left out
        /// when null, so a partial update carries just the fields that were supplied. TargetId is
        /// nullable here, unlike in the create request, so it too can be omitted.
        /// </summary>
        public UpdateEventSubscriptionRequest(Guid eventSubscriptionId, string description = null, Guid? targetId = null, IReadOnlyList<string> eventList = null, bool? enabled = null)
        {
            EventSubscriptionId = eventSubscriptionId;
            Description = description;
            TargetId = targetId;
            EventList = eventList;
            Enabled = enabled;
        }
        [JsonProperty("eventSubscriptionId")]
        public Guid EventSubscriptionId { get; }

        [JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
        public string Description { get; }

        [JsonProperty("targetId", NullValueHandling = NullValueHandling.Ignore)]
        public Guid? TargetId { get; }

        /// <summary>
        /// Unlike the other optional fields in this request, this key has no ignore rule, so a null
        /// EventList is still sent as "eventList": null.
        /// </summary>
        [JsonProperty("eventList")]
        public IReadOnlyList<string> EventList { get; }

        [JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
        public bool? Enabled { get; }
    }
}
