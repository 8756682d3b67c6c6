using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;

namespace IxtaLin.DeviceService.Private.Api.WSBaseNotificationServices {
    [DebuggerStepThroughAttribute()]
    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [MessageContractAttribute(IsWrapped=false)]
    internal class ResumeSubscriptionResponse {
        
        [MessageBodyMemberAttribute(Name="ResumeSubscriptionResponse", Namespace="http://docs.oasis-open.org/wsn/b-2", Order=0)]
        public IxtaLin.DeviceService.Private.Api.ResumeSubscriptionResponse ResumeSubscriptionResponse1;
        
        public ResumeSubscriptionResponse() {
        }
        
        public ResumeSubscriptionResponse(IxtaLin.DeviceService.Private.Api.ResumeSubscriptionResponse ResumeSubscriptionResponse1) {
            this.ResumeSubscriptionResponse1 = ResumeSubscriptionResponse1;
        }
    }
}
