namespace IxtaLin.ActionRules.Private.ActionService {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://www.telvonex.com/branenor/ws/action1", ConfigurationName="IxtaLin.ActionRules.Private.ActionService.Action")]
    internal interface Action {
        
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/GetActionTemplates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ActionTemplates")]
        GetActionTemplatesResponse GetActionTemplates(GetActionTemplatesRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(ActionTemplateNotFoundFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", Name="ActionTemplateNotFoundFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(ParametersMissmatchFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", Name="ParametersMissmatchFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidActionConfigurationFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", Name="InvalidActionConfigurationFault")]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/AddActionConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ConfigurationID")]
        AddActionConfigurationResponse AddActionConfiguration(AddActionConfigurationRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(ActionConfigurationNotFoundFault), Action="http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", Name="ActionConfigurationNotFoundFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(ActionConfigurationIsInUseFault), Action="http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", Name="ActionConfigurationIsInUseFault")]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/RemoveActionConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RemoveActionConfigurationResponse RemoveActionConfiguration(RemoveActionConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/GetActionConfigurations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ActionConfigurations")]
        GetActionConfigurationsResponse GetActionConfigurations(GetActionConfigurationsRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/GetRecipientTemplates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecipientTemplates")]
        GetRecipientTemplatesResponse GetRecipientTemplates(GetRecipientTemplatesRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(RecipientTemplateNotFoundFault), Action="http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", Name="RecipientTemplateNotFoundFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(ParametersMissmatchFault), Action="http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", Name="ParametersMissmatchFault")]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/AddRecipientConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ConfigurationID")]
        AddRecipientConfigurationResponse AddRecipientConfiguration(AddRecipientConfigurationRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(RecipientConfigurationNotFoundFault), Action="http://www.telvonex.com/branenor/ws/action1/RemoveRecipientConfiguration", Name="RecipientConfigurationNotFoundFault")]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/RemoveRecipientConfiguration", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RemoveRecipientConfigurationResponse RemoveRecipientConfiguration(RemoveRecipientConfigurationRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/GetRecipientConfigurations", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RecipientConfigurations")]
        GetRecipientConfigurationsResponse GetRecipientConfigurations(GetRecipientConfigurationsRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(InvalidConditionFilterFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="InvalidConditionFilterFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(ActionConfigurationNotFoundFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="ActionConfigurationNotFoundFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(InsufficientActivationRuleFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="InsufficientActivationRuleFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidActivationTimeoutFault), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="InvalidActivationTimeoutFault")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidFilterFaultType), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="InvalidFilterFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(TopicExpressionDialectUnknownFaultType), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="TopicExpressionDialectUnknownFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidTopicExpressionFaultType), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="InvalidTopicExpressionFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.FaultContractAttribute(typeof(InvalidMessageContentExpressionFaultType), Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", Name="InvalidMessageContentExpressionFault", Namespace="http://docs.oasis-open.org/wsn/b-2")]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/AddActionRule", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="RuleID")]
        AddActionRuleResponse AddActionRule(AddActionRuleRequest request);

        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/GetActionRules", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        [return: System.ServiceModel.MessageParameterAttribute(Name="ActionRules")]
        GetActionRulesResponse GetActionRules(GetActionRulesRequest request);

        [System.ServiceModel.FaultContractAttribute(typeof(ActionRuleNotFoundFault), Action="http://www.telvonex.com/branenor/ws/action1/RemoveActionRule", Name="ActionRuleNotFoundFault")]
        [System.ServiceModel.OperationContractAttribute(Action="http://www.telvonex.com/branenor/ws/action1/RemoveActionRule", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute()]
        RemoveActionRuleResponse RemoveActionRule(RemoveActionRuleRequest request);
    }
}
