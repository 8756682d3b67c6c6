/*
 * Describes one external trigger as listed in GetExternalTriggersResponse. Enabled and Activated
 * are separate flags that are read independently. No property has null handling, and nothing here
 * checks the values.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class ExternalTriggerItem
	{
		public ExternalTriggerItem(Guid triggerId, string description, bool enabled, IReadOnlyList<Guid> associatedActions, bool activated)
		{
			this.TriggerId = triggerId;
			this.Description = description;
			this.Enabled = enabled;
			this.AssociatedActions = associatedActions;
			this.Activated = activated;
		}

		[JsonProperty("triggerId")]
		public Guid TriggerId { get; }

		[JsonProperty("description")]
		public string Description { get; }

		[JsonProperty("enabled")]
		public bool Enabled { get; }

		/// <summary>
		/// A plain list of Guids. It is null if the JSON omits it, because no default is supplied.
		/// </summary>
		[JsonProperty("associatedActions")]
		public IReadOnlyList<Guid> AssociatedActions { get; }

		[JsonProperty("activated")]
		public bool Activated { get; }
	}
}
