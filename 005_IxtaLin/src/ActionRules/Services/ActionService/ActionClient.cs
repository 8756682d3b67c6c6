#pragma warning disable 1591

namespace IxtaLin.ActionRules.Services.ActionService {
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.ServiceModel;
    using System.Threading.Tasks;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    internal class ActionClient : System.ServiceModel.ClientBase<Action>, Action {
        public ActionClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      GetActionTemplatesResponse IxtaLin.ActionRules.Services.ActionService.Action.GetActionTemplates(GetActionTemplatesRequest request) {
          return base.Channel.GetActionTemplates(request);
      }
      
      public ActionTemplate[] GetActionTemplates() {
          GetActionTemplatesRequest inValue = new GetActionTemplatesRequest();
          GetActionTemplatesResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetActionTemplates(inValue);
          return retVal.ActionTemplates;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<GetActionTemplatesResponse> IxtaLin.ActionRules.Services.ActionService.Action.GetActionTemplatesAsync(GetActionTemplatesRequest request) {
          return base.Channel.GetActionTemplatesAsync(request);
      }
      
      public System.Threading.Tasks.Task<GetActionTemplatesResponse> GetActionTemplatesAsync() {
          GetActionTemplatesRequest inValue = new GetActionTemplatesRequest();
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetActionTemplatesAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      AddActionConfigurationResponse IxtaLin.ActionRules.Services.ActionService.Action.AddActionConfiguration(AddActionConfigurationRequest request) {
          return base.Channel.AddActionConfiguration(request);
      }
      
      public string AddActionConfiguration(NewActionConfiguration NewActionConfiguration) {
          AddActionConfigurationRequest inValue = new AddActionConfigurationRequest();
          inValue.NewActionConfiguration = NewActionConfiguration;
          AddActionConfigurationResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).AddActionConfiguration(inValue);
          return retVal.ConfigurationID;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<AddActionConfigurationResponse> IxtaLin.ActionRules.Services.ActionService.Action.AddActionConfigurationAsync(AddActionConfigurationRequest request) {
          return base.Channel.AddActionConfigurationAsync(request);
      }
      
      public System.Threading.Tasks.Task<AddActionConfigurationResponse> AddActionConfigurationAsync(NewActionConfiguration NewActionConfiguration) {
          AddActionConfigurationRequest inValue = new AddActionConfigurationRequest();
          inValue.NewActionConfiguration = NewActionConfiguration;
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).AddActionConfigurationAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      RemoveActionConfigurationResponse IxtaLin.ActionRules.Services.ActionService.Action.RemoveActionConfiguration(RemoveActionConfigurationRequest request) {
          return base.Channel.RemoveActionConfiguration(request);
      }
      
      public void RemoveActionConfiguration(string ConfigurationID) {
          RemoveActionConfigurationRequest inValue = new RemoveActionConfigurationRequest();
          inValue.ConfigurationID = ConfigurationID;
          ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).RemoveActionConfiguration(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<RemoveActionConfigurationResponse> IxtaLin.ActionRules.Services.ActionService.Action.RemoveActionConfigurationAsync(RemoveActionConfigurationRequest request) {
          return base.Channel.RemoveActionConfigurationAsync(request);
      }
      
      public System.Threading.Tasks.Task<RemoveActionConfigurationResponse> RemoveActionConfigurationAsync(string ConfigurationID) {
          RemoveActionConfigurationRequest inValue = new RemoveActionConfigurationRequest();
          inValue.ConfigurationID = ConfigurationID;
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).RemoveActionConfigurationAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      GetActionConfigurationsResponse IxtaLin.ActionRules.Services.ActionService.Action.GetActionConfigurations(GetActionConfigurationsRequest request) {
          return base.Channel.GetActionConfigurations(request);
      }
      
      public ActionConfiguration[] GetActionConfigurations() {
          GetActionConfigurationsRequest inValue = new GetActionConfigurationsRequest();
          GetActionConfigurationsResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetActionConfigurations(inValue);
          return retVal.ActionConfigurations;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<GetActionConfigurationsResponse> IxtaLin.ActionRules.Services.ActionService.Action.GetActionConfigurationsAsync(GetActionConfigurationsRequest request) {
          return base.Channel.GetActionConfigurationsAsync(request);
      }
      
      public System.Threading.Tasks.Task<GetActionConfigurationsResponse> GetActionConfigurationsAsync() {
          GetActionConfigurationsRequest inValue = new GetActionConfigurationsRequest();
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetActionConfigurationsAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      GetRecipientTemplatesResponse IxtaLin.ActionRules.Services.ActionService.Action.GetRecipientTemplates(GetRecipientTemplatesRequest request) {
          return base.Channel.GetRecipientTemplates(request);
      }
      
      public RecipientTemplate[] GetRecipientTemplates() {
          GetRecipientTemplatesRequest inValue = new GetRecipientTemplatesRequest();
          GetRecipientTemplatesResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetRecipientTemplates(inValue);
          return retVal.RecipientTemplates;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<GetRecipientTemplatesResponse> IxtaLin.ActionRules.Services.ActionService.Action.GetRecipientTemplatesAsync(GetRecipientTemplatesRequest request) {
          return base.Channel.GetRecipientTemplatesAsync(request);
      }
      
      public System.Threading.Tasks.Task<GetRecipientTemplatesResponse> GetRecipientTemplatesAsync() {
          GetRecipientTemplatesRequest inValue = new GetRecipientTemplatesRequest();
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetRecipientTemplatesAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      AddRecipientConfigurationResponse IxtaLin.ActionRules.Services.ActionService.Action.AddRecipientConfiguration(AddRecipientConfigurationRequest request) {
          return base.Channel.AddRecipientConfiguration(request);
      }
      
      public string AddRecipientConfiguration(NewRecipientConfiguration NewRecipientConfiguration) {
          AddRecipientConfigurationRequest inValue = new AddRecipientConfigurationRequest();
          inValue.NewRecipientConfiguration = NewRecipientConfiguration;
          AddRecipientConfigurationResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).AddRecipientConfiguration(inValue);
          return retVal.ConfigurationID;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<AddRecipientConfigurationResponse> IxtaLin.ActionRules.Services.ActionService.Action.AddRecipientConfigurationAsync(AddRecipientConfigurationRequest request) {
          return base.Channel.AddRecipientConfigurationAsync(request);
      }
      
      public System.Threading.Tasks.Task<AddRecipientConfigurationResponse> AddRecipientConfigurationAsync(NewRecipientConfiguration NewRecipientConfiguration) {
          AddRecipientConfigurationRequest inValue = new AddRecipientConfigurationRequest();
          inValue.NewRecipientConfiguration = NewRecipientConfiguration;
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).AddRecipientConfigurationAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      RemoveRecipientConfigurationResponse IxtaLin.ActionRules.Services.ActionService.Action.RemoveRecipientConfiguration(RemoveRecipientConfigurationRequest request) {
          return base.Channel.RemoveRecipientConfiguration(request);
      }
      
      public void RemoveRecipientConfiguration(string ConfigurationID) {
          RemoveRecipientConfigurationRequest inValue = new RemoveRecipientConfigurationRequest();
          inValue.ConfigurationID = ConfigurationID;
          ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).RemoveRecipientConfiguration(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<RemoveRecipientConfigurationResponse> IxtaLin.ActionRules.Services.ActionService.Action.RemoveRecipientConfigurationAsync(RemoveRecipientConfigurationRequest request) {
          return base.Channel.RemoveRecipientConfigurationAsync(request);
      }
      
      public System.Threading.Tasks.Task<RemoveRecipientConfigurationResponse> RemoveRecipientConfigurationAsync(string ConfigurationID) {
          RemoveRecipientConfigurationRequest inValue = new RemoveRecipientConfigurationRequest();
          inValue.ConfigurationID = ConfigurationID;
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).RemoveRecipientConfigurationAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      GetRecipientConfigurationsResponse IxtaLin.ActionRules.Services.ActionService.Action.GetRecipientConfigurations(GetRecipientConfigurationsRequest request) {
          return base.Channel.GetRecipientConfigurations(request);
      }
      
      public RecipientConfiguration[] GetRecipientConfigurations() {
          GetRecipientConfigurationsRequest inValue = new GetRecipientConfigurationsRequest();
          GetRecipientConfigurationsResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetRecipientConfigurations(inValue);
          return retVal.RecipientConfigurations;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<GetRecipientConfigurationsResponse> IxtaLin.ActionRules.Services.ActionService.Action.GetRecipientConfigurationsAsync(GetRecipientConfigurationsRequest request) {
          return base.Channel.GetRecipientConfigurationsAsync(request);
      }
      
      public System.Threading.Tasks.Task<GetRecipientConfigurationsResponse> GetRecipientConfigurationsAsync() {
          GetRecipientConfigurationsRequest inValue = new GetRecipientConfigurationsRequest();
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetRecipientConfigurationsAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      AddActionRuleResponse IxtaLin.ActionRules.Services.ActionService.Action.AddActionRule(AddActionRuleRequest request) {
          return base.Channel.AddActionRule(request);
      }
      
      public string AddActionRule(NewActionRule NewActionRule) {
          AddActionRuleRequest inValue = new AddActionRuleRequest();
          inValue.NewActionRule = NewActionRule;
          AddActionRuleResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).AddActionRule(inValue);
          return retVal.RuleID;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<AddActionRuleResponse> IxtaLin.ActionRules.Services.ActionService.Action.AddActionRuleAsync(AddActionRuleRequest request) {
          return base.Channel.AddActionRuleAsync(request);
      }
      
      public System.Threading.Tasks.Task<AddActionRuleResponse> AddActionRuleAsync(NewActionRule NewActionRule) {
          AddActionRuleRequest inValue = new AddActionRuleRequest();
          inValue.NewActionRule = NewActionRule;
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).AddActionRuleAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      GetActionRulesResponse IxtaLin.ActionRules.Services.ActionService.Action.GetActionRules(GetActionRulesRequest request) {
          return base.Channel.GetActionRules(request);
      }
      
      public ActionRule[] GetActionRules() {
          GetActionRulesRequest inValue = new GetActionRulesRequest();
          GetActionRulesResponse retVal = ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetActionRules(inValue);
          return retVal.ActionRules;
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<GetActionRulesResponse> IxtaLin.ActionRules.Services.ActionService.Action.GetActionRulesAsync(GetActionRulesRequest request) {
          return base.Channel.GetActionRulesAsync(request);
      }
      
      public System.Threading.Tasks.Task<GetActionRulesResponse> GetActionRulesAsync() {
          GetActionRulesRequest inValue = new GetActionRulesRequest();
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).GetActionRulesAsync(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      RemoveActionRuleResponse IxtaLin.ActionRules.Services.ActionService.Action.RemoveActionRule(RemoveActionRuleRequest request) {
          return base.Channel.RemoveActionRule(request);
      }
      
      public void RemoveActionRule(string RuleID) {
          RemoveActionRuleRequest inValue = new RemoveActionRuleRequest();
          inValue.RuleID = RuleID;
          ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).RemoveActionRule(inValue);
      }
      
      [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
      System.Threading.Tasks.Task<RemoveActionRuleResponse> IxtaLin.ActionRules.Services.ActionService.Action.RemoveActionRuleAsync(RemoveActionRuleRequest request) {
          return base.Channel.RemoveActionRuleAsync(request);
      }
      
      public System.Threading.Tasks.Task<RemoveActionRuleResponse> RemoveActionRuleAsync(string RuleID) {
          RemoveActionRuleRequest inValue = new RemoveActionRuleRequest();
          inValue.RuleID = RuleID;
          return ((IxtaLin.ActionRules.Services.ActionService.Action)(this)).RemoveActionRuleAsync(inValue);
      }
      
      public virtual System.Threading.Tasks.Task OpenAsync() {
          return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
      }
      
      public virtual System.Threading.Tasks.Task CloseAsync() {
          return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
      }
    }
}

#pragma warning restore 1591
