using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.DoorControlService
{
    [MessageContract(WrapperName="SetPriorityConfiguration", WrapperNamespace="http://www.telvonex.com/branenor/ws/DoorControl", IsWrapped=true)]
    [EditorBrowsable( EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    internal class SetPriorityConfigurationRequest1
    {
        [MessageBodyMember(Namespace="http://www.telvonex.com/branenor/ws/DoorControl", Order=0)]
        [XmlElement("PriorityConfiguration")]
        public  PriorityConfiguration1[] PriorityConfiguration;
        
        public  SetPriorityConfigurationRequest1()
        {
        }
        
        public  SetPriorityConfigurationRequest1(PriorityConfiguration1[] PriorityConfiguration)
        {
            this.PriorityConfiguration = PriorityConfiguration;
        }
    }
}
