namespace IxtaLin.ActionRules.Services.ActionService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml;
    using System.Xml.Serialization;

    // The action1 data contracts: the members the clients read or set, types only for the rest.

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionParameter
    {
        [XmlAttribute]
        public string Name { get; set; }

        [XmlAttribute]
        public string Value { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionParameters
    {
        [XmlElement("Parameter", Order = 0)]
        public ActionParameter[] Parameter { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class NewActionConfiguration
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public string TemplateToken { get; set; }

        [XmlElement(Order = 2)]
        public ActionParameters Parameters { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionConfiguration
    {
        [XmlElement(Order = 0)]
        public string ConfigurationID { get; set; }

        [XmlElement(Order = 1)]
        public string Name { get; set; }

        [XmlElement(Order = 2)]
        public string TemplateToken { get; set; }

        [XmlElement(Order = 3)]
        public ActionParameters Parameters { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionTemplate
    {
        [XmlElement(Order = 0)]
        public string TemplateToken { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class FilterType
    {
        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class NewActionRule
    {
        [XmlElement(Order = 0)]
        public string Name { get; set; }

        [XmlElement(Order = 1)]
        public bool Enabled { get; set; }

        [XmlElement(Order = 2)]
        public FilterType StartEvent { get; set; }

        [XmlElement(Order = 3)]
        public string PrimaryAction { get; set; }

        [XmlArray(Order = 4)]
        [XmlArrayItem("Condition", IsNullable = false)]
        public FilterType[] Conditions { get; set; }

        [XmlElement(DataType = "duration", Order = 5)]
        public string ActivationTimeout { get; set; }

        [XmlElement(Order = 6)]
        public string FailoverAction { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionRule
    {
        [XmlElement(Order = 0)]
        public string RuleID { get; set; }

        [XmlElement(Order = 1)]
        public string Name { get; set; }

        [XmlElement(Order = 2)]
        public bool Enabled { get; set; }

        [XmlElement(Order = 3)]
        public FilterType StartEvent { get; set; }

        [XmlElement(Order = 4)]
        public string PrimaryAction { get; set; }

        [XmlArray(Order = 5)]
        [XmlArrayItem("Condition", IsNullable = false)]
        public FilterType[] Conditions { get; set; }

        [XmlElement(DataType = "duration", Order = 6)]
        public string ActivationTimeout { get; set; }

        [XmlElement(Order = 7)]
        public string FailoverAction { get; set; }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class NewRecipientConfiguration
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class RecipientConfiguration
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class RecipientTemplate
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionConfigurationIsInUseFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionConfigurationNotFoundFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionRuleNotFoundFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ActionTemplateNotFoundFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class InsufficientActivationRuleFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class InvalidActionConfigurationFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class InvalidActivationTimeoutFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class InvalidConditionFilterFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class ParametersMissmatchFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class RecipientConfigurationNotFoundFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/action1")]
    public class RecipientTemplateNotFoundFault
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class InvalidFilterFaultType
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class InvalidMessageContentExpressionFaultType
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class InvalidTopicExpressionFaultType
    {
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [XmlType(Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class TopicExpressionDialectUnknownFaultType
    {
    }
}
