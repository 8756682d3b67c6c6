/*
 * Models the body of a request that creates a push action: which media producer to use, with which
 * option string, and optionally which triggers and target it is tied to. Only the producer and
 * options are always written. Every other property is left out of the JSON when null, so a caller
 * sets just the values it cares about.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class CreatePushActionRequest
	{
		/// <summary>
		/// Passing null for an optional argument drops that key from the request. An empty trigger
		/// list is not null, so it is still sent as an empty JSON array.
		/// </summary>
		public CreatePushActionRequest(
			string description, 
			string mediaProducer,
			string mediaOptions, 
			IReadOnlyList<Guid> triggerIds = null, 
			Guid? targetId = null, 
			bool? enabled = null, 
			int? preBufferLength = null, 
			int? postBufferLength = null, 
			bool? failoverRecording = null)
		{
			this.Description = description;
			this.MediaProducer = mediaProducer;
			this.MediaOptions = mediaOptions;
			this.TriggerIds = triggerIds;
			this.TargetId = targetId;
			this.Enabled = enabled;
			this.PreBufferLength = preBufferLength;
			this.PostBufferLength = postBufferLength;
			this.FailoverRecording = failoverRecording;
		}

		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; }

		/// <summary>
		/// Unlike the other properties, mediaProducer and mediaOptions have no null handling, so a
		/// null value here is sent as JSON null.
		/// </summary>
		[JsonProperty("mediaProducer")]
		public string MediaProducer { get; }

		[JsonProperty("mediaOptions")]
		public string MediaOptions { get; }

		[JsonProperty("triggerIds", NullValueHandling = NullValueHandling.Ignore)]
		public IReadOnlyList<Guid> TriggerIds { get; }

		[JsonProperty("targetId", NullValueHandling = NullValueHandling.Ignore)]
		public Guid? TargetId { get; }

		[JsonProperty("enabled", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Enabled { get; }

		/// <summary>
		/// Both buffer lengths are sent exactly as given. The code sets no range or unit for them.
		/// </summary>
		[JsonProperty("preBufferLength", NullValueHandling = NullValueHandling.Ignore)]
		public int? PreBufferLength { get; }

		[JsonProperty("postBufferLength", NullValueHandling = NullValueHandling.Ignore)]
		public int? PostBufferLength { get; }

		[JsonProperty("failoverRecording", NullValueHandling = NullValueHandling.Ignore)]
		public bool? FailoverRecording { get; }
	}
}
