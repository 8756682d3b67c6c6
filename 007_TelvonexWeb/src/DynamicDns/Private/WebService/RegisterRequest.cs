#pragma warning disable

namespace Telvonex.Web.DynamicDns.Private.WebService {
    using System.ServiceModel;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
    [System.ServiceModel.MessageContractAttribute(IsWrapped=false)]
    internal class RegisterRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Name="Register", Namespace="http://www.telvonex.com/web/ws/InternetAccess/DynamicDns", Order=0)]
        public RegisterRequestBody Body;
        
        public RegisterRequest() {
        }
        
        public RegisterRequest(RegisterRequestBody Body) {
            this.Body = Body;
        }
    }
}

#pragma warning restore
