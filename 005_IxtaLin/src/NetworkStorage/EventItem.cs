/*
 * Pairs an event producer with one notification. Both are kept as plain strings exactly as they
 * appear in the JSON and are not parsed further.
 */
using Newtonsoft.Json;

namespace IxtaLin.NetworkStorage
{
	public class EventItem
	{
		public EventItem(string eventProducer, string eventNotification)
		{
			this.EventProducer = eventProducer;
			this.EventNotification = eventNotification;
		}

		[JsonProperty("eventProducer")]
		public string EventProducer { get; }

		[JsonProperty("eventNotification")]
		public string EventNotification { get; }
	}
}
