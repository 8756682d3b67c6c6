using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ServiceModel;
using System.ComponentModel;
using System.ServiceModel.Channels;


namespace Telvonex.Web.DynamicDns.Private.WebService
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough]
    internal class DynamicDnsServiceClient : ClientBase<DynamicDnsService>, DynamicDnsService
    {
        
        public DynamicDnsServiceClient()
        {
        }
        
        public DynamicDnsServiceClient(Binding binding, EndpointAddress remoteAddress) : 
                base(binding, remoteAddress)
        {
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RegisterResponse DynamicDnsService.Register(RegisterRequest request)
        {
            return base.Channel.Register(request);
        }
        
        public DnsRegisterResult[] Register(DnsDevice[] devices)
        {
            RegisterRequest inValue = new RegisterRequest();
            inValue.Body = new RegisterRequestBody();
            inValue.Body.devices = devices;
            RegisterResponse retVal = ((DynamicDnsService)(this)).Register(inValue);
            return retVal.Body.RegisterResult;
        }
        
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        ResolveResponse DynamicDnsService.Resolve(ResolveRequest request)
        {
            return base.Channel.Resolve(request);
        }
        
        public DnsResolveResult[] Resolve(string[] serialNumbers)
        {
            ResolveRequest inValue = new ResolveRequest();
            inValue.Body = new ResolveRequestBody();
            inValue.Body.serialNumbers = serialNumbers;
            ResolveResponse retVal = ((DynamicDnsService)(this)).Resolve(inValue);
            return retVal.Body.ResolveResult;
        }
    }
}
