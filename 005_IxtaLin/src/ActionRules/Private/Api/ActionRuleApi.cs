/*
 * Holds the string constants for building and reading action rule XML: templates filled through
 * string.Format, regex patterns whose named groups are read back through the group-name constants,
 * and schedule filters built once, when the type is first initialized, from TopicFilter and
 * MessageFilter.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.ActionRules.Private.Api
{
    internal static class ActionRuleApi
    {
        /// <summary>
        /// Filled with whole seconds, e.g. 30 gives PT30S, and DurationRegex reads the same digits
        /// back through its duration group.
        /// </summary>
        internal const string DurationFormat = "PT{0}S";

        internal const string DocumentHeader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
        [SuppressMessage("ReSharper", "StringLiteralTypo", Justification = "Regular expression does not work with named groups.")]
        internal const string DurationRegex = @"^PT(?<duration>[\d]+)S";
        /// <summary>
        /// Captures the non-space text of Value in a boolean(...) test on a SimpleItem named id,
        /// with or without the tt: prefix, under the id group.
        /// </summary>
        [SuppressMessage("ReSharper", "StringLiteralTypo", Justification = "Regular expression does not work with named groups.")]
        internal const string IdRegex = @"boolean\([\s]*//(?:tt:)?SimpleItem[[\s]*@Name[\s]*=[\s]*""id""[\s]+and[\s]+@Value[\s]*=[\s]*""(?<id>[\S]+)""[\s]*][\s]*\)";
        internal const string DurationRegexGroupName = "duration";
        internal const string IdRegexGroupName = "id";
        /// <summary>
        /// TopicXml and MessageXml wrap the filter text given as {0} in an element that declares
        /// the namespace prefixes the filter may use.
        /// </summary>
        internal const string TopicXml = "<wsnt:TopicExpression xmlns:tns1=\"http://www.onvif.org/ver10/topics\" xmlns:tnsaxis=\"http://www.telvonex.com/2009/event/topics\" xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\" Dialect=\"http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet\">{0}</wsnt:TopicExpression>";
        internal const string MessageXml = "<wsnt:MessageContent xmlns:wsnt=\"http://docs.oasis-open.org/wsn/b-2\" Dialect=\"http://www.onvif.org/ver10/tev/messageContentFilter/ItemFilter\">{0}</wsnt:MessageContent>";

        internal static readonly string ScheduleTopicXml = TopicFilter.Combine(
             TopicFilter.CreateOnvif("UserAlarm"),
             TopicFilter.CreateTelvonex("Recurring"),
             TopicFilter.Create("Interval"));

        /// <summary>
        /// Differs from ScheduleTopicXml only by the appended IncludeSubtree part.
        /// </summary>
        internal static readonly string ScheduleTopicWithSubtreeXml = TopicFilter.Combine(
            TopicFilter.CreateOnvif("UserAlarm"),
            TopicFilter.CreateTelvonex("Recurring"),
            TopicFilter.Create("Interval"),
            TopicFilter.IncludeSubtree());


        /// <summary>
        /// Passes the literal text {0} as the id value, the placeholder form string.Format fills,
        /// and joins it by And with active set to 1.
        /// </summary>
        internal static readonly string ScheduleMessageXml = MessageFilter.Combine(
            MessageFilter.Create("id", "{0}"),
            MessageFilterOperator.And,
            MessageFilter.Create("active", "1"));
    }
}
