namespace IxtaLin.DeviceService.Private.Api.WSBaseNotificationServices
{
    // The WS-BaseNotification message contracts: the bare body of the subscription manager calls the
    // client sets and reads; the others, which nothing calls, as types only.
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class RenewRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Order=0)]
        public IxtaLin.DeviceService.Private.Api.Renew Renew;

        public RenewRequest()
        {
        }

        public RenewRequest(IxtaLin.DeviceService.Private.Api.Renew Renew)
        {
            this.Renew = Renew;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class RenewResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Name="RenewResponse", Order=0)]
        public IxtaLin.DeviceService.Private.Api.RenewResponse RenewResponse1;

        public RenewResponse()
        {
        }

        public RenewResponse(IxtaLin.DeviceService.Private.Api.RenewResponse RenewResponse1)
        {
            this.RenewResponse1 = RenewResponse1;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UnsubscribeRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Order=0)]
        public IxtaLin.DeviceService.Private.Api.Unsubscribe Unsubscribe;

        public UnsubscribeRequest()
        {
        }

        public UnsubscribeRequest(IxtaLin.DeviceService.Private.Api.Unsubscribe Unsubscribe)
        {
            this.Unsubscribe = Unsubscribe;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class UnsubscribeResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Name="UnsubscribeResponse", Order=0)]
        public IxtaLin.DeviceService.Private.Api.UnsubscribeResponse UnsubscribeResponse1;

        public UnsubscribeResponse()
        {
        }

        public UnsubscribeResponse(IxtaLin.DeviceService.Private.Api.UnsubscribeResponse UnsubscribeResponse1)
        {
            this.UnsubscribeResponse1 = UnsubscribeResponse1;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class PauseSubscriptionRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Order=0)]
        public IxtaLin.DeviceService.Private.Api.PauseSubscription PauseSubscription;

        public PauseSubscriptionRequest()
        {
        }

        public PauseSubscriptionRequest(IxtaLin.DeviceService.Private.Api.PauseSubscription PauseSubscription)
        {
            this.PauseSubscription = PauseSubscription;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class PauseSubscriptionResponse
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Name="PauseSubscriptionResponse", Order=0)]
        public IxtaLin.DeviceService.Private.Api.PauseSubscriptionResponse PauseSubscriptionResponse1;

        public PauseSubscriptionResponse()
        {
        }

        public PauseSubscriptionResponse(IxtaLin.DeviceService.Private.Api.PauseSubscriptionResponse PauseSubscriptionResponse1)
        {
            this.PauseSubscriptionResponse1 = PauseSubscriptionResponse1;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class ResumeSubscriptionRequest
    {
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://docs.oasis-open.org/wsn/b-2", Order=0)]
        public IxtaLin.DeviceService.Private.Api.ResumeSubscription ResumeSubscription;

        public ResumeSubscriptionRequest()
        {
        }

        public ResumeSubscriptionRequest(IxtaLin.DeviceService.Private.Api.ResumeSubscription ResumeSubscription)
        {
            this.ResumeSubscription = ResumeSubscription;
        }
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreatePullPoint", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class CreatePullPointRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="CreatePullPointResponse", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class CreatePullPointResponse
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DestroyPullPoint", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class DestroyPullPointRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="DestroyPullPointResponse", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class DestroyPullPointResponse
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCurrentMessage", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class GetCurrentMessageRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetCurrentMessageResponse", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class GetCurrentMessageResponse
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMessages", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class GetMessagesRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetMessagesResponse", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class GetMessagesResponse
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="Subscribe", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class SubscribeRequest
    {
    }

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscribeResponse", WrapperNamespace="http://docs.oasis-open.org/wsn/b-2", IsWrapped=true)]
    internal class SubscribeResponse
    {
    }
}
