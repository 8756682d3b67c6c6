using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using System.Threading.Tasks;


namespace IxtaLin.DeviceService.Private.Api.WSBaseNotificationServices {
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    internal class PausableSubscriptionManagerClient : System.ServiceModel.ClientBase<PausableSubscriptionManager>, PausableSubscriptionManager {
        
        public PausableSubscriptionManagerClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RenewResponse PausableSubscriptionManager.Renew(RenewRequest request) {
            return base.Channel.Renew(request);
        }

        public IxtaLin.DeviceService.Private.Api.RenewResponse Renew(IxtaLin.DeviceService.Private.Api.Renew Renew1) {
            RenewRequest inValue = new RenewRequest();
            inValue.Renew = Renew1;
            RenewResponse retVal = ((PausableSubscriptionManager)(this)).Renew(inValue);
            return retVal.RenewResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RenewResponse> PausableSubscriptionManager.RenewAsync(RenewRequest request) {
            return base.Channel.RenewAsync(request);
        }
        
        public System.Threading.Tasks.Task<RenewResponse> RenewAsync(IxtaLin.DeviceService.Private.Api.Renew Renew) {
            RenewRequest inValue = new RenewRequest();
            inValue.Renew = Renew;
            return ((PausableSubscriptionManager)(this)).RenewAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        UnsubscribeResponse PausableSubscriptionManager.Unsubscribe(UnsubscribeRequest request) {
            return base.Channel.Unsubscribe(request);
        }
        
        public IxtaLin.DeviceService.Private.Api.UnsubscribeResponse Unsubscribe(IxtaLin.DeviceService.Private.Api.Unsubscribe Unsubscribe1) {
            UnsubscribeRequest inValue = new UnsubscribeRequest();
            inValue.Unsubscribe = Unsubscribe1;
            UnsubscribeResponse retVal = ((PausableSubscriptionManager)(this)).Unsubscribe(inValue);
            return retVal.UnsubscribeResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<UnsubscribeResponse> PausableSubscriptionManager.UnsubscribeAsync(UnsubscribeRequest request) {
            return base.Channel.UnsubscribeAsync(request);
        }
        
        public System.Threading.Tasks.Task<UnsubscribeResponse> UnsubscribeAsync(IxtaLin.DeviceService.Private.Api.Unsubscribe Unsubscribe) {
            UnsubscribeRequest inValue = new UnsubscribeRequest();
            inValue.Unsubscribe = Unsubscribe;
            return ((PausableSubscriptionManager)(this)).UnsubscribeAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        PauseSubscriptionResponse PausableSubscriptionManager.PauseSubscription(PauseSubscriptionRequest request) {
            return base.Channel.PauseSubscription(request);
        }
        
        public IxtaLin.DeviceService.Private.Api.PauseSubscriptionResponse PauseSubscription(IxtaLin.DeviceService.Private.Api.PauseSubscription PauseSubscription1) {
            PauseSubscriptionRequest inValue = new PauseSubscriptionRequest();
            inValue.PauseSubscription = PauseSubscription1;
            PauseSubscriptionResponse retVal = ((PausableSubscriptionManager)(this)).PauseSubscription(inValue);
            return retVal.PauseSubscriptionResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<PauseSubscriptionResponse> PausableSubscriptionManager.PauseSubscriptionAsync(PauseSubscriptionRequest request) {
            return base.Channel.PauseSubscriptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<PauseSubscriptionResponse> PauseSubscriptionAsync(IxtaLin.DeviceService.Private.Api.PauseSubscription PauseSubscription) {
            PauseSubscriptionRequest inValue = new PauseSubscriptionRequest();
            inValue.PauseSubscription = PauseSubscription;
            return ((PausableSubscriptionManager)(this)).PauseSubscriptionAsync(inValue);
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        ResumeSubscriptionResponse PausableSubscriptionManager.ResumeSubscription(ResumeSubscriptionRequest request) {
            return base.Channel.ResumeSubscription(request);
        }
        
        public IxtaLin.DeviceService.Private.Api.ResumeSubscriptionResponse ResumeSubscription(IxtaLin.DeviceService.Private.Api.ResumeSubscription ResumeSubscription1) {
            ResumeSubscriptionRequest inValue = new ResumeSubscriptionRequest();
            inValue.ResumeSubscription = ResumeSubscription1;
            ResumeSubscriptionResponse retVal = ((PausableSubscriptionManager)(this)).ResumeSubscription(inValue);
            return retVal.ResumeSubscriptionResponse1;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<ResumeSubscriptionResponse> PausableSubscriptionManager.ResumeSubscriptionAsync(ResumeSubscriptionRequest request) {
            return base.Channel.ResumeSubscriptionAsync(request);
        }
        
        public System.Threading.Tasks.Task<ResumeSubscriptionResponse> ResumeSubscriptionAsync(IxtaLin.DeviceService.Private.Api.ResumeSubscription ResumeSubscription) {
            ResumeSubscriptionRequest inValue = new ResumeSubscriptionRequest();
            inValue.ResumeSubscription = ResumeSubscription;
            return ((PausableSubscriptionManager)(this)).ResumeSubscriptionAsync(inValue);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        public virtual System.Threading.Tasks.Task CloseAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginClose(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndClose));
        }
    }
}
