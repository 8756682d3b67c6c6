namespace IxtaLin.ActionRules.Private.ActionService
{
    using System;
    using System.Runtime.CompilerServices;
    using System.ServiceModel;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;

    /// <summary>
    /// <para>The <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionClient"/> class.</para>
    /// <para>This is the proxy used to communicate with the action service.</para>
    /// </summary>
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    internal class ActionClient : ClientBase<Action>, Action
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionClient"/> class.
        /// </summary>
        public ActionClient()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName"></param>
        public ActionClient(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName"></param>
        /// <param name="remoteAddress"></param>
        public ActionClient(string endpointConfigurationName, string remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionClient"/> class.
        /// </summary>
        /// <param name="endpointConfigurationName"></param>
        /// <param name="remoteAddress"></param>
        public ActionClient(string endpointConfigurationName, EndpointAddress remoteAddress) : base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionClient"/> class.
        /// </summary>
        /// <param name="binding"></param>
        /// <param name="remoteAddress"></param>
        public ActionClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress)
        {
        }

        /// <summary>
        /// Gets the action templates.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.GetActionTemplatesResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetActionTemplatesResponse Action.GetActionTemplates(GetActionTemplatesRequest request)
        {
            return this.Channel.GetActionTemplates(request);
        }

        /// <summary>
        /// Gets the action templates.
        /// </summary>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionTemplate"/> array.</returns>
        public ActionTemplate[] GetActionTemplates()
        {
            GetActionTemplatesRequest inValue = new GetActionTemplatesRequest();
            return ((Action)this).GetActionTemplates(inValue).ActionTemplates;
        }

        /// <summary>
        /// Adds the action configuration.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.AddActionConfigurationResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddActionConfigurationResponse Action.AddActionConfiguration(AddActionConfigurationRequest request)
        {
            return this.Channel.AddActionConfiguration(request);
        }

        /// <summary>
        /// Adds the action configuration.
        /// </summary>
        /// <param name = "NewActionConfiguration">The new action configuration.</param>
        /// <returns>Returns a <see cref="T:System.String" />.</returns>
        public string AddActionConfiguration(NewActionConfiguration NewActionConfiguration)
        {
            AddActionConfigurationRequest inValue = new AddActionConfigurationRequest();
            inValue.NewActionConfiguration = NewActionConfiguration;
            return ((Action)this).AddActionConfiguration(inValue).ConfigurationID;
        }

        /// <summary>
        /// Removes the action configuration.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.RemoveActionConfigurationResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemoveActionConfigurationResponse Action.RemoveActionConfiguration(RemoveActionConfigurationRequest request)
        {
            return this.Channel.RemoveActionConfiguration(request);
        }

        /// <summary>
        /// Removes the action configuration.
        /// </summary>
        /// <param name = "ConfigurationID">The configuration ID.</param>
        public void RemoveActionConfiguration(string ConfigurationID)
        {
            RemoveActionConfigurationRequest inValue = new RemoveActionConfigurationRequest();
            inValue.ConfigurationID = ConfigurationID;
            ((Action)this).RemoveActionConfiguration(inValue);
        }

        /// <summary>
        /// Gets the action configurations.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.GetActionConfigurationsResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetActionConfigurationsResponse Action.GetActionConfigurations(GetActionConfigurationsRequest request)
        {
            return this.Channel.GetActionConfigurations(request);
        }

        /// <summary>
        /// Gets the action configurations.
        /// </summary>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionConfiguration"/> array.</returns>
        public ActionConfiguration[] GetActionConfigurations()
        {
            GetActionConfigurationsRequest inValue = new GetActionConfigurationsRequest();
            return ((Action)this).GetActionConfigurations(inValue).ActionConfigurations;
        }

        /// <summary>
        /// Gets the recipient templates.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.GetRecipientTemplatesResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRecipientTemplatesResponse Action.GetRecipientTemplates(GetRecipientTemplatesRequest request)
        {
            return this.Channel.GetRecipientTemplates(request);
        }

        /// <summary>
        /// Gets the recipient templates.
        /// </summary>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.RecipientTemplate"/>.</returns>
        public RecipientTemplate[] GetRecipientTemplates()
        {
            GetRecipientTemplatesRequest inValue = new GetRecipientTemplatesRequest();
            return ((Action)this).GetRecipientTemplates(inValue).RecipientTemplates;
        }

        /// <summary>
        /// Adds the recipient configuration.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.AddRecipientConfigurationResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddRecipientConfigurationResponse Action.AddRecipientConfiguration(AddRecipientConfigurationRequest request)
        {
            return this.Channel.AddRecipientConfiguration(request);
        }

        /// <summary>
        /// Adds the recipient configuration.
        /// </summary>
        /// <param name = "NewRecipientConfiguration">The new recipient configuration.</param>
        /// <returns>Returns a <see cref="T:System.String" />.</returns>
        public string AddRecipientConfiguration(NewRecipientConfiguration NewRecipientConfiguration)
        {
            AddRecipientConfigurationRequest inValue = new AddRecipientConfigurationRequest();
            inValue.NewRecipientConfiguration = NewRecipientConfiguration;
            return ((Action)this).AddRecipientConfiguration(inValue).ConfigurationID;
        }

        /// <summary>
        /// Removes the recipient configuration.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.RemoveRecipientConfigurationResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemoveRecipientConfigurationResponse Action.RemoveRecipientConfiguration(RemoveRecipientConfigurationRequest request)
        {
            return this.Channel.RemoveRecipientConfiguration(request);
        }

        /// <summary>
        /// Removes the recipient configuration.
        /// </summary>
        /// <param name = "ConfigurationID">The configuration ID.</param>
        public void RemoveRecipientConfiguration(string ConfigurationID)
        {
            RemoveRecipientConfigurationRequest inValue = new RemoveRecipientConfigurationRequest();
            inValue.ConfigurationID = ConfigurationID;
            ((Action)this).RemoveRecipientConfiguration(inValue);
        }

        /// <summary>
        /// Gets the recipient configurations.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.GetRecipientConfigurationsResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetRecipientConfigurationsResponse Action.GetRecipientConfigurations(GetRecipientConfigurationsRequest request)
        {
            return this.Channel.GetRecipientConfigurations(request);
        }

        /// <summary>
        /// Gets the recipient configurations.
        /// </summary>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.RecipientConfiguration"/>.</returns>
        public RecipientConfiguration[] GetRecipientConfigurations()
        {
            GetRecipientConfigurationsRequest inValue = new GetRecipientConfigurationsRequest();
            return ((Action)this).GetRecipientConfigurations(inValue).RecipientConfigurations;
        }

        /// <summary>
        /// Adds the action rule.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.AddActionRuleResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        AddActionRuleResponse Action.AddActionRule(AddActionRuleRequest request)
        {
            return this.Channel.AddActionRule(request);
        }

        /// <summary>
        /// Adds the action rule.
        /// </summary>
        /// <param name = "NewActionRule">The new action rule.</param>
        /// <returns>Returns a <see cref="T:System.String" />.</returns>
        public string AddActionRule(NewActionRule NewActionRule)
        {
            AddActionRuleRequest inValue = new AddActionRuleRequest();
            inValue.NewActionRule = NewActionRule;
            return ((Action)this).AddActionRule(inValue).RuleID;
        }

        /// <summary>
        /// Gets the action rules.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.GetActionRulesResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetActionRulesResponse Action.GetActionRules(GetActionRulesRequest request)
        {
            return this.Channel.GetActionRules(request);
        }

        /// <summary>
        /// Gets the action rules.
        /// </summary>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.ActionRule"/> array.</returns>
        public ActionRule[] GetActionRules()
        {
            GetActionRulesRequest inValue = new GetActionRulesRequest();
            return ((Action)this).GetActionRules(inValue).ActionRules;
        }

        /// <summary>
        /// Removes the action rule.
        /// </summary>
        /// <param name="request">The request.</param>
        /// <returns>Returns <see cref="T:IxtaLin.ActionRules.Private.ActionService.RemoveActionRuleResponse"/>.</returns>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RemoveActionRuleResponse Action.RemoveActionRule(RemoveActionRuleRequest request)
        {
            return this.Channel.RemoveActionRule(request);
        }

        /// <summary>
        /// Removes the action rule.
        /// </summary>
        /// <param name = "RuleID">The rule ID.</param>
        public void RemoveActionRule(string RuleID)
        {
            RemoveActionRuleRequest inValue = new RemoveActionRuleRequest();
            inValue.RuleID = RuleID;
            ((Action)this).RemoveActionRule(inValue);
        }
    }
}
