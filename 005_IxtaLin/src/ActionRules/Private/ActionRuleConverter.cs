/*
 * Converts action rules between the domain ActionRule and the action service's wire types. When a
 * rule is read, each condition filter becomes an EventDescription. Conditions whose topic starts
 * with the schedule topic are split off and reduced to the schedule id in their message filter.
 * The primary and failover action ids are matched against a supplied list of actions. When a rule
 * is written, the same path runs in reverse: descriptions and schedule ids become FilterType
 * elements parsed from XML templates, and the activation timeout becomes an ISO 8601 seconds
 * duration.
 */
namespace IxtaLin.ActionRules.Private
{
    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using IxtaLin.ActionRules.Services.ActionService;
    using IxtaLin.ActionRules.Private.Api;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text.RegularExpressions;
    using System.Xml;
    using IxtaLin.ActionRules.Events;
    using Action = IxtaLin.ActionRules.Actions.Action;
    using ActionRule = IxtaLin.ActionRules.ActionRule;

    internal static class ActionRuleConverter
    {
        /// <summary>
        /// This is the element-name fragment that ToEventDescription uses to tell the topic element
        /// of a two-element filter from its message element.
        /// </summary>
        private const string TopicIdentifier = "TopicExpression";

        /// <summary>
        /// Only whole seconds directly after PT are accepted: "PT30S" gives 30, while "PT1M30S" and
        /// "PT0.5S" do not match.
        /// </summary>
        private static readonly Regex DurationRegex = new Regex(@"^PT(?<duration>[\d]+)S");
        private static readonly Regex IdRegex = new Regex(@"boolean\([\s]*//(?:tt:)?SimpleItem[[\s]*@Name[\s]*=[\s]*""id""[\s]+and[\s]+@Value[\s]*=[\s]*""(?<id>[\S]+)""[\s]*][\s]*\)");
        
        internal static ActionRule ToActionRule(
            Services.ActionService.ActionRule actionRule, 
            IEnumerable<Action> actions)
        {
            Parameter.RequiresNotNull(actionRule, nameof(actionRule));
            Parameter.RequiresNotNull(actions, nameof(actions));
            
            // A condition whose filter is empty becomes a null entry here, because
            // ToEventDescription returns null for it; the schedule filter below skips such
            // entries.
            var conditions = actionRule.Conditions == null ? 
                new List<EventDescription>() :
                actionRule.Conditions.Select(ToEventDescription).ToList();
            
            // A condition counts as a schedule when its topic text begins with the schedule topic,
            // and the ordinal comparison keeps this prefix test independent of culture.
            var schedules = actionRule.Conditions == null ?
                new List<EventDescription>():
                conditions.Where(condition => condition != null && condition.TopicFilter.StartsWith(ActionRuleApi.ScheduleTopicXml, StringComparison.Ordinal))
                    .ToList();
            
            // A schedule condition whose message filter has no id that IdRegex can read is dropped
            // rather than kept as a null.
            var scheduleIds = schedules.Select(ToSchedule).Where(schedule => schedule != null);

            // Actions are matched by id, and if several actions share an id the first one is used.
            var primaryAction = actions.FirstOrDefault(action => action.Id == actionRule.PrimaryAction);

            // A rule whose primary action id matches no supplied action is logged and returned as
            // null, and ToActionRules removes such nulls, so listing skips that rule instead of
            // failing.
            if (primaryAction == null)
            {
                Log.Warn("Action rule with id={0}, name={1} does not have a primary action", actionRule.RuleID, actionRule.Name);
                return null;
            }

            // The failover action is null when its id matches nothing. Schedule conditions appear
            // only as ids, and the remaining conditions come from Except, which yields distinct
            // elements, so repeated entries appear once.
            return new ActionRule(
                actionRule.RuleID, 
                actionRule.Name, 
                actionRule.Enabled,
                primaryAction,
                actions.FirstOrDefault(action => action.Id == actionRule.FailoverAction),
                ToActivationTimeout(actionRule.ActivationTimeout),
                ToEventDescription(actionRule.StartEvent),
                conditions.Except(schedules).ToList(),
                scheduleIds.ToList());
        }

        internal static IList<ActionRule> ToActionRules(
            IEnumerable<Services.ActionService.ActionRule> actionRules,
            IEnumerable<Action> actions)
        {
            Parameter.RequiresNotNull(actionRules, nameof(actionRules));

            // actions is checked only inside ToActionRule, so an empty actionRules sequence
            // returns an empty list even when actions is null.
            return actionRules.Select(actionRule => ToActionRule(actionRule, actions)).Where(actionRule => actionRule != null).ToList();
        }

        internal static NewActionRule ToNewActionRule(
            ActionRule actionRule, 
            string actionId,
            string failoverActionId,
            IEnumerable<string> scheduleIds)
        {
            Parameter.RequiresNotNull(actionRule, nameof(actionRule));
            Parameter.RequiresNotNull(actionId, nameof(actionId));
            Parameter.RequiresNotNull(scheduleIds, nameof(scheduleIds));

            // In AddActionRule, actionId and failoverActionId are the ids returned when the action
            // configurations were added, and failoverActionId is null when there is no failover
            // action.
            return new NewActionRule()
            {
                Name = actionRule.Name,
                Enabled = actionRule.IsEnabled,
                ActivationTimeout = ToDuration(actionRule.ActivationTimeout),
                StartEvent = ToFilterType(actionRule.StartEventDescription),
                Conditions = ToConditions(actionRule.ConditionDescriptions, scheduleIds),
                PrimaryAction = actionId,
                FailoverAction = failoverActionId
            };
        }
        
        private static int? ToActivationTimeout(string duration)
        {
            // A missing or blank timeout gives null. So does any value the regex rejects or that
            // overflows int, such as "PT99999999999S".
            if (string.IsNullOrWhiteSpace(duration))
            {
                return null;
            }

            var match = DurationRegex.Match(duration);
            if (match.Success)
            {
                var seconds = match.Groups["duration"].Value;
                if (!string.IsNullOrWhiteSpace(seconds) && int.TryParse(seconds, out int result))
                {
                    return result;
                }
            }

            return null;
        }
        
        private static string ToSchedule(EventDescription eventDescription)
        {
            if (eventDescription == null)
            {
                return null;
            }

            var match = IdRegex.Match(eventDescription.MessageFilter);
            if (match.Success)
            {
                return match.Groups["id"].Value;
            }

            return null;
        }

        private static EventDescription ToEventDescription(FilterType filter)
        {
            // An empty filter yields null rather than a description with no topic.
            if (filter == null || !filter.Any.Any())
            {
                return null;
            }

            // A single element is taken as the topic, with no message filter.
            if (filter.Any.Length == 1)
            {
                return new EventDescription(filter.Any.First().InnerText, null);
            }

            // With two or more elements only the first two are read. If the first element's name
            // contains TopicExpression, it is the topic and the second is the message; otherwise
            // the two are swapped.
            return filter.Any.First().Name.Contains(TopicIdentifier, StringComparison.InvariantCulture) ?
                new EventDescription(filter.Any[0].InnerText, filter.Any[1].InnerText) :
                new EventDescription(filter.Any[1].InnerText, filter.Any[0].InnerText);
        }

        private static string ToDuration(int? seconds)
        {
            // For example, 45 becomes "PT45S", which ToActivationTimeout reads back as 45.
            return seconds != null ? string.Format(CultureInfo.InvariantCulture, "PT{0}S", seconds) : null;
        }

        private static FilterType[] ToConditions(IEnumerable<EventDescription> conditions, IEnumerable<string> schedulesIds)
        {
            // This returns null rather than an empty array when there are neither event conditions
            // nor schedule ids.
            if ((conditions == null || !conditions.Any()) && !schedulesIds.Any())
            {
                return null;
            }
                
            var eventConditions = new List<FilterType>();
            if (conditions != null)
            {
                // Event conditions come first and schedule filters follow them; a null or
                // topic-less description adds a null entry.
                eventConditions.AddRange(conditions.Select(ToFilterType));
            }
            eventConditions.AddRange(schedulesIds.Select(ToFilterType));
            return eventConditions.ToArray();
        }
        
        private static FilterType ToFilterType(EventDescription eventDescription)
        {
            if (eventDescription == null)
            {
                return null;
            }

            return BuildFilterType(eventDescription.TopicFilter, eventDescription.MessageFilter);
        }

        private static FilterType ToFilterType(string scheduleId)
        {
            var scheduleMessageFilter = string.Format(CultureInfo.InvariantCulture, ActionRuleApi.ScheduleMessageXml, scheduleId);
            return BuildFilterType(ActionRuleApi.ScheduleTopicWithSubtreeXml, scheduleMessageFilter);
        }

        private static FilterType BuildFilterType(string topicFilter, string messageFilter)
        {
            // Without a topic no filter is built, even if a message filter was given.
            if (string.IsNullOrWhiteSpace(topicFilter))
            {
                return null;
            }

            // The topic template declares the tns1, tnsaxis and wsnt prefixes, so topic text may
            // use them. The message template declares only wsnt.
            const string messageTemplate = @"<wsnt:MessageContent xmlns:wsnt=""http://docs.oasis-open.org/wsn/b-2"" Dialect=""http://www.onvif.org/ver10/tev/messageContentFilter/ItemFilter"">{0}</wsnt:MessageContent>";
            const string topicTemplate = @"<wsnt:TopicExpression xmlns:tns1=""http://www.onvif.org/ver10/topics"" xmlns:tnsaxis=""http://www.telvonex.com/2009/event/topics"" xmlns:wsnt=""http://docs.oasis-open.org/wsn/b-2"" Dialect=""http://www.onvif.org/ver10/tev/topicExpression/ConcreteSet"">{0}</wsnt:TopicExpression>";

            // The topic element always comes first and the message element, when present, second.
            var xmlElements = new List<XmlElement>() { ToXml(topicTemplate, topicFilter) };
            if (!string.IsNullOrWhiteSpace(messageFilter))
            {
                xmlElements.Add(ToXml(messageTemplate, messageFilter));
            }

            return new FilterType()
            {
                Any = xmlElements.ToArray()
            };
        }

        private static XmlElement ToXml(string xml, string data)
        {
            // data is inserted as raw markup, so it must form well-formed XML inside the template
            // or LoadXml throws an XmlException. Each call parses into a new XmlDocument and
            // returns that document's root element.
            var xmlData = @"<?xml version=""1.0"" encoding=""UTF-8""?>" + string.Format(CultureInfo.InvariantCulture, xml, data);
            var xmlDocument = new XmlDocument();
            xmlDocument.LoadXml(xmlData);
            return xmlDocument.DocumentElement;
        }
    }
}
