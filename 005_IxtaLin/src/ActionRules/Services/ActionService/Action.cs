namespace IxtaLin.ActionRules.Services.ActionService;
using System.CodeDom.Compiler;
using System.ServiceModel;
using System.Xml.Serialization;

[GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
[ServiceContract(Namespace = "http://www.telvonex.com/branenor/ws/action1", ConfigurationName = "IxtaLin.ActionRules.Services.ActionService.Action")]
internal interface Action
{

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetActionTemplates", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "ActionTemplates")]
    GetActionTemplatesResponse GetActionTemplates(GetActionTemplatesRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetActionTemplates", ReplyAction = "*")]
    System.Threading.Tasks.Task<GetActionTemplatesResponse> GetActionTemplatesAsync(GetActionTemplatesRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", ReplyAction = "*")]
    [FaultContract(typeof(ActionTemplateNotFoundFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", Name = "ActionTemplateNotFoundFault")]
    [FaultContract(typeof(ParametersMissmatchFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", Name = "ParametersMissmatchFault")]
    [FaultContract(typeof(InvalidActionConfigurationFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", Name = "InvalidActionConfigurationFault")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "ConfigurationID")]
    AddActionConfigurationResponse AddActionConfiguration(AddActionConfigurationRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", ReplyAction = "*")]
    System.Threading.Tasks.Task<AddActionConfigurationResponse> AddActionConfigurationAsync(AddActionConfigurationRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", ReplyAction = "*")]
    [FaultContract(typeof(ActionConfigurationNotFoundFault), Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", Name = "ActionConfigurationNotFoundFault")]
    [FaultContract(typeof(ActionConfigurationIsInUseFault), Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", Name = "ActionConfigurationIsInUseFault")]
    [XmlSerializerFormat(SupportFaults=true)]
    RemoveActionConfigurationResponse RemoveActionConfiguration(RemoveActionConfigurationRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", ReplyAction = "*")]
    System.Threading.Tasks.Task<RemoveActionConfigurationResponse> RemoveActionConfigurationAsync(RemoveActionConfigurationRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetActionConfigurations", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "ActionConfigurations")]
    GetActionConfigurationsResponse GetActionConfigurations(GetActionConfigurationsRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetActionConfigurations", ReplyAction = "*")]
    System.Threading.Tasks.Task<GetActionConfigurationsResponse> GetActionConfigurationsAsync(GetActionConfigurationsRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetRecipientTemplates", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "RecipientTemplates")]
    GetRecipientTemplatesResponse GetRecipientTemplates(GetRecipientTemplatesRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetRecipientTemplates", ReplyAction = "*")]
    System.Threading.Tasks.Task<GetRecipientTemplatesResponse> GetRecipientTemplatesAsync(GetRecipientTemplatesRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", ReplyAction = "*")]
    [FaultContract(typeof(RecipientTemplateNotFoundFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", Name = "RecipientTemplateNotFoundFault")]
    [FaultContract(typeof(ParametersMissmatchFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", Name = "ParametersMissmatchFault")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "ConfigurationID")]
    AddRecipientConfigurationResponse AddRecipientConfiguration(AddRecipientConfigurationRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", ReplyAction = "*")]
    System.Threading.Tasks.Task<AddRecipientConfigurationResponse> AddRecipientConfigurationAsync(AddRecipientConfigurationRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/RemoveRecipientConfiguration", ReplyAction = "*")]
    [FaultContract(typeof(RecipientConfigurationNotFoundFault), Action = "http://www.telvonex.com/branenor/ws/action1/RemoveRecipientConfiguration", Name = "RecipientConfigurationNotFoundFault")]
    [XmlSerializerFormat(SupportFaults=true)]
    RemoveRecipientConfigurationResponse RemoveRecipientConfiguration(RemoveRecipientConfigurationRequest request);
    
    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/RemoveRecipientConfiguration", ReplyAction = "*")]
    System.Threading.Tasks.Task<RemoveRecipientConfigurationResponse> RemoveRecipientConfigurationAsync(RemoveRecipientConfigurationRequest request);
    
    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetRecipientConfigurations", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "RecipientConfigurations")]
    GetRecipientConfigurationsResponse GetRecipientConfigurations(GetRecipientConfigurationsRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetRecipientConfigurations", ReplyAction = "*")]
    System.Threading.Tasks.Task<GetRecipientConfigurationsResponse> GetRecipientConfigurationsAsync(GetRecipientConfigurationsRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", ReplyAction = "*")]
    [FaultContract(typeof(InvalidConditionFilterFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "InvalidConditionFilterFault")]
    [FaultContract(typeof(ActionConfigurationNotFoundFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "ActionConfigurationNotFoundFault")]
    [FaultContract(typeof(InsufficientActivationRuleFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "InsufficientActivationRuleFault")]
    [FaultContract(typeof(InvalidActivationTimeoutFault), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "InvalidActivationTimeoutFault")]
    [FaultContract(typeof(InvalidFilterFaultType), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "InvalidFilterFault", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    [FaultContract(typeof(TopicExpressionDialectUnknownFaultType), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "TopicExpressionDialectUnknownFault", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    [FaultContract(typeof(InvalidTopicExpressionFaultType), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "InvalidTopicExpressionFault", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    [FaultContract(typeof(InvalidMessageContentExpressionFaultType), Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name = "InvalidMessageContentExpressionFault", Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "RuleID")]
    AddActionRuleResponse AddActionRule(AddActionRuleRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/AddActionRule", ReplyAction = "*")]
    System.Threading.Tasks.Task<AddActionRuleResponse> AddActionRuleAsync(AddActionRuleRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetActionRules", ReplyAction = "*")]
    [XmlSerializerFormat(SupportFaults=true)]
    [return: MessageParameter(Name = "ActionRules")]
    GetActionRulesResponse GetActionRules(GetActionRulesRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/GetActionRules", ReplyAction = "*")]
    System.Threading.Tasks.Task<GetActionRulesResponse> GetActionRulesAsync(GetActionRulesRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionRule", ReplyAction = "*")]
    [FaultContract(typeof(ActionRuleNotFoundFault), Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionRule", Name = "ActionRuleNotFoundFault")]
    [XmlSerializerFormat(SupportFaults=true)]
    RemoveActionRuleResponse RemoveActionRule(RemoveActionRuleRequest request);

    [OperationContract(Action = "http://www.telvonex.com/branenor/ws/action1/RemoveActionRule", ReplyAction = "*")]
    System.Threading.Tasks.Task<RemoveActionRuleResponse> RemoveActionRuleAsync(RemoveActionRuleRequest request);
}
