// Camera stand-in: the action (action1) and event (event1) SOAP services: action templates and
// configurations, action rules, event instances (the topic set), scheduled events and virtual
// inputs, answered from SoapDeviceState.
using System.Globalization;
using System.Xml.Linq;

namespace Telvonex.Stubs.Camera;

public static class SoapActionRules
{
    private static readonly XNamespace Action = "http://www.telvonex.com/branenor/ws/action1";
    private static readonly XNamespace Event = "http://www.telvonex.com/branenor/ws/event1";
    private static readonly XNamespace Topics = "http://docs.oasis-open.org/wsn/t-1";
    private static readonly XNamespace Onvif = "http://www.onvif.org/ver10/topics";
    private static readonly XNamespace Telvonex = "http://www.telvonex.com/2009/event/topics";

    public static void Register()
    {
        SoapServices.Register(Action, "GetActionTemplates", (request, state) =>
            new XElement(Action + "GetActionTemplatesResponse",
                new XElement(Action + "ActionTemplates", state.ActionTemplates.Select(t =>
                    new XElement(Action + "ActionTemplate", new XElement(Action + "TemplateToken", t))))));
        SoapServices.Register(Action, "AddActionConfiguration", (request, state) =>
        {
            var configuration = request.Child("NewActionConfiguration") ?? throw new SoapFault("No action configuration");
            if (!state.ActionTemplates.Contains(configuration.Value("TemplateToken")))
            {
                throw new SoapFault("Unknown action template " + configuration.Value("TemplateToken"));
            }

            string id = NewId(state);
            state.ActionConfigurations[id] = configuration;
            return new XElement(Action + "AddActionConfigurationResponse", new XElement(Action + "ConfigurationID", id));
        });
        SoapServices.Register(Action, "GetActionConfigurations", (request, state) =>
            new XElement(Action + "GetActionConfigurationsResponse",
                new XElement(Action + "ActionConfigurations", state.ActionConfigurations.Select(c =>
                    new XElement(Action + "ActionConfiguration",
                        new XElement(Action + "ConfigurationID", c.Key),
                        new XElement(Action + "Name", c.Value.Value("Name")),
                        new XElement(Action + "TemplateToken", c.Value.Value("TemplateToken")),
                        new XElement(Action + "Parameters", c.Value.Child("Parameters")?.Elements().Select(p =>
                            new XElement(Action + "Parameter", p.Attributes()))))))));
        SoapServices.Register(Action, "RemoveActionConfiguration", (request, state) =>
        {
            string id = request.Value("ConfigurationID");
            if (state.ActionRules.Values.Any(r => r.Value("PrimaryAction") == id || r.Value("FailoverAction") == id))
            {
                throw new SoapFault("Action configuration " + id + " is in use");
            }

            return state.ActionConfigurations.Remove(id ?? "") ? new XElement(Action + "RemoveActionConfigurationResponse") : throw new SoapFault("Not found: action configuration " + id);
        });
        SoapServices.Register(Action, "AddActionRule", (request, state) =>
        {
            var rule = request.Child("NewActionRule") ?? throw new SoapFault("No action rule");
            if (!state.ActionConfigurations.ContainsKey(rule.Value("PrimaryAction") ?? ""))
            {
                throw new SoapFault("Invalid action configuration " + rule.Value("PrimaryAction"));
            }

            string id = NewId(state);
            state.ActionRules[id] = rule;
            return new XElement(Action + "AddActionRuleResponse", new XElement(Action + "RuleID", id));
        });
        SoapServices.Register(Action, "GetActionRules", (request, state) =>
            new XElement(Action + "GetActionRulesResponse",
                new XElement(Action + "ActionRules", state.ActionRules.Select(r =>
                    new XElement(Action + "ActionRule",
                        new XElement(Action + "RuleID", r.Key),
                        r.Value.Elements().Select(e => Renamed(e, Action)))))));
        SoapServices.Register(Action, "RemoveActionRule", (request, state) =>
            state.ActionRules.Remove(request.Value("RuleID") ?? "") ? new XElement(Action + "RemoveActionRuleResponse") : throw new SoapFault("Not found: action rule " + request.Value("RuleID")));

        SoapServices.Register(Event, "GetEventInstances", (request, state) =>
            new XElement(Event + "GetEventInstancesResponse", TopicSet()));
        SoapServices.Register(Event, "AddScheduledEvent", (request, state) =>
        {
            var scheduled = request.Child("NewScheduledEvent") ?? throw new SoapFault("No scheduled event");
            var calendar = scheduled.Child("Schedule")?.Child("ICalendar");
            if (calendar == null || !calendar.Value.Contains("DTSTART", StringComparison.Ordinal))
            {
                throw new SoapFault("Invalid schedule");
            }

            string id = scheduled.Value("EventID") ?? NewId(state);
            if (state.ScheduledEvents.ContainsKey(id))
            {
                throw new SoapFault("Scheduled event " + id + " already exists");
            }

            state.ScheduledEvents[id] = new SoapDeviceState.ScheduledEvent { Name = scheduled.Value("Name"), Dialect = calendar.Attribute("Dialect")?.Value, Calendar = calendar.Value };
            return new XElement(Event + "AddScheduledEventResponse", new XElement(Event + "EventID", id));
        });
        SoapServices.Register(Event, "GetScheduledEvents", (request, state) =>
        {
            string filter = request.Child("ScheduleFilter")?.Value("ScheduleID");
            return new XElement(Event + "GetScheduledEventsResponse",
                new XElement(Event + "ScheduledEvents", state.ScheduledEvents.Where(s => filter == null || s.Key == filter).Select(s =>
                    new XElement(Event + "ScheduledEvent",
                        new XElement(Event + "EventID", s.Key),
                        new XElement(Event + "Name", s.Value.Name),
                        new XElement(Event + "Schedule", new XElement(Event + "ICalendar", new XAttribute("Dialect", s.Value.Dialect ?? ""), s.Value.Calendar))))));
        });
        SoapServices.Register(Event, "RemoveScheduledEvent", (request, state) =>
            state.ScheduledEvents.Remove(request.Value("EventID") ?? "") ? new XElement(Event + "RemoveScheduledEventResponse") : throw new SoapFault("Not found: scheduled event " + request.Value("EventID")));
        SoapServices.Register(Event, "ChangeVirtualInputState", (request, state) =>
        {
            int port = int.Parse(request.Value("port") ?? "0", CultureInfo.InvariantCulture);
            if (port < 1 || port >= state.VirtualInputs.Length)
            {
                throw new SoapFault("Invalid virtual input port " + port);
            }

            bool active = request.Value("active") == "true";
            bool changed = state.VirtualInputs[port] != active;
            state.VirtualInputs[port] = active;
            return new XElement(Event + "ChangeVirtualInputStateResponse", new XElement(Event + "stateChanged", changed ? "true" : "false"));
        });
    }

    private static string NewId(SoapDeviceState state) => (state.NextId++).ToString(CultureInfo.InvariantCulture);

    /// <summary>The element with its own name (not its content) moved into the namespace.</summary>
    private static XElement Renamed(XElement element, XNamespace ns)
    {
        bool ours = element.Name.LocalName is "Name" or "Enabled" or "StartEvent" or "PrimaryAction" or "Conditions" or "Condition" or "ActivationTimeout" or "FailoverAction";
        return !ours ? element : new XElement(ns + element.Name.LocalName, element.Attributes(),
            element.Name.LocalName == "Conditions" ? element.Elements().Select(e => Renamed(e, ns)) : element.Nodes());
    }

    /// <summary>The topics the device can send: virtual inputs and the recurring schedule topic.</summary>
    private static XElement TopicSet()
    {
        XNamespace wstop = Topics;
        XNamespace aev = Event;
        return new XElement(Topics + "TopicSet",
            new XAttribute(XNamespace.Xmlns + "wstop", Topics.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "tns1", Onvif.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "tnsaxis", Telvonex.NamespaceName),
            new XAttribute(XNamespace.Xmlns + "aev", Event.NamespaceName),
            new XElement(Onvif + "Device",
                new XElement(Telvonex + "IO",
                    new XElement(Telvonex + "VirtualInput", new XAttribute(wstop + "topic", "true"), new XAttribute(aev + "NiceName", "Virtual input"),
                        new XElement(aev + "MessageInstance", new XAttribute(aev + "isProperty", "true"),
                            new XElement(aev + "SourceInstance",
                                new XElement(aev + "SimpleItemInstance", new XAttribute("Type", "xsd:int"), new XAttribute("Name", "port"),
                                    Enumerable.Range(1, 32).Select(p => new XElement(aev + "Value", p)))),
                            new XElement(aev + "DataInstance",
                                new XElement(aev + "SimpleItemInstance", new XAttribute("Type", "xsd:boolean"), new XAttribute("Name", "active"), new XAttribute("isPropertyState", "true"))))))),
            new XElement(Onvif + "UserAlarm",
                new XElement(Telvonex + "Recurring",
                    new XElement(Telvonex + "Interval", new XAttribute(wstop + "topic", "true"), new XAttribute(aev + "NiceName", "Scheduled event"),
                        new XElement(aev + "MessageInstance", new XAttribute(aev + "isProperty", "true"),
                            new XElement(aev + "SourceInstance",
                                new XElement(aev + "SimpleItemInstance", new XAttribute("Type", "xsd:string"), new XAttribute("Name", "id"))),
                            new XElement(aev + "DataInstance",
                                new XElement(aev + "SimpleItemInstance", new XAttribute("Type", "xsd:boolean"), new XAttribute("Name", "active"))))))));
    }
}
