namespace IxtaLin.ActionRules.Events
{
    /// <summary>
    /// An event that starts or conditions an action rule: its topic expression and, optionally,
    /// the message content filter.
    /// </summary>
    public class EventDescription
    {
        public EventDescription(string topicFilter, string messageFilter)
        {
            this.TopicFilter = topicFilter;
            this.MessageFilter = messageFilter;
        }

        public string TopicFilter { get; private set; }

        public string MessageFilter { get; private set; }
    }
}
