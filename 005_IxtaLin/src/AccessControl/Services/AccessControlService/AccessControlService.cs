using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml.Serialization;




namespace IxtaLin.AccessControl.Services.AccessControlService
{
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlIncludeAttribute(typeof(AccessPoint))]
    [XmlIncludeAttribute(typeof(AccessPointInfo))]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AccessPointInfoBase : DataEntity
    {
        private string nameField;
        private string descriptionField;
        private string areaFromField;
        private string areaToField;
        private System.Xml.XmlQualifiedName entityTypeField;
        private string entityField;
        [XmlElement(Order = 0)]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
        [XmlElement(Order = 1)]
        public string Description
        {
            get
            {
                return this.descriptionField;
            }
            set
            {
                this.descriptionField = value;
            }
        }
        [XmlElement(Order = 2)]
        public string AreaFrom
        {
            get
            {
                return this.areaFromField;
            }
            set
            {
                this.areaFromField = value;
            }
        }
        [XmlElement(Order = 3)]
        public string AreaTo
        {
            get
            {
                return this.areaToField;
            }
            set
            {
                this.areaToField = value;
            }
        }
        [XmlElement(Order = 4)]
        public System.Xml.XmlQualifiedName EntityType
        {
            get
            {
                return this.entityTypeField;
            }
            set
            {
                this.entityTypeField = value;
            }
        }
        [XmlElement(Order = 5)]
        public string Entity
        {
            get
            {
                return this.entityField;
            }
            set
            {
                this.entityField = value;
            }
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AccessPoint : AccessPointInfoBase
    {
        private bool enabledField;
        private string doorDeviceUUIDField;
        private IdPointDevice[] idPointDeviceField;
        private string[] authenticationProfileField;
        private Attribute[] attributeField;
        private ActionArgument[] actionArgumentField;
        private string actionField;
        private System.Xml.XmlElement[] anyField;
        [XmlElement(Order = 0)]
        public bool Enabled
        {
            get
            {
                return this.enabledField;
            }
            set
            {
                this.enabledField = value;
            }
        }
        [XmlElement(Order = 1)]
        public string DoorDeviceUUID
        {
            get
            {
                return this.doorDeviceUUIDField;
            }
            set
            {
                this.doorDeviceUUIDField = value;
            }
        }
        [XmlElement("IdPointDevice", Order = 2)]
        public IdPointDevice[] IdPointDevice
        {
            get
            {
                return this.idPointDeviceField;
            }
            set
            {
                this.idPointDeviceField = value;
            }
        }
        [XmlElement("AuthenticationProfile", Order = 3)]
        public string[] AuthenticationProfile
        {
            get
            {
                return this.authenticationProfileField;
            }
            set
            {
                this.authenticationProfileField = value;
            }
        }
        [XmlElement("Attribute", Order = 4)]
        public Attribute[] Attribute
        {
            get
            {
                return this.attributeField;
            }
            set
            {
                this.attributeField = value;
            }
        }
        [XmlElement("ActionArgument", Order = 5)]
        public ActionArgument[] ActionArgument
        {
            get
            {
                return this.actionArgumentField;
            }
            set
            {
                this.actionArgumentField = value;
            }
        }
        [XmlElement(Order = 6)]
        public string Action
        {
            get
            {
                return this.actionField;
            }
            set
            {
                this.actionField = value;
            }
        }
        [XmlAnyElementAttribute(Order = 7)]
        public System.Xml.XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlTypeAttribute(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AccessPointInfo : AccessPointInfoBase
    {
        private AccessPointCapabilities capabilitiesField;
        private System.Xml.XmlElement[] anyField;
        [XmlElement(Order = 0)]
        public AccessPointCapabilities Capabilities
        {
            get
            {
                return this.capabilitiesField;
            }
            set
            {
                this.capabilitiesField = value;
            }
        }
        [XmlAnyElementAttribute(Order = 1)]
        public System.Xml.XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAccessPointInfoList", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAccessPointInfoListRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public int Limit;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        public string StartReference;
        public GetAccessPointInfoListRequest()
        {
        }
        public GetAccessPointInfoListRequest(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAccessPointInfoListResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAccessPointInfoListResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public string NextStartReference;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        [XmlElement("AccessPointInfo")]
        public AccessPointInfo[] AccessPointInfo;
        public GetAccessPointInfoListResponse()
        {
        }
        public GetAccessPointInfoListResponse(string NextStartReference, AccessPointInfo[] AccessPointInfo)
        {
            this.NextStartReference = NextStartReference;
            this.AccessPointInfo = AccessPointInfo;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAreaInfoList", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAreaInfoListRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public int Limit;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        public string StartReference;
        public GetAreaInfoListRequest()
        {
        }
        public GetAreaInfoListRequest(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAreaInfoListResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAreaInfoListResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public string NextStartReference;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        [XmlElement("AreaInfo")]
        public AreaInfo[] AreaInfo;
        public GetAreaInfoListResponse()
        {
        }
        public GetAreaInfoListResponse(string NextStartReference, AreaInfo[] AreaInfo)
        {
            this.NextStartReference = NextStartReference;
            this.AreaInfo = AreaInfo;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAccessPointList", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAccessPointListRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public int Limit;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        public string StartReference;
        public GetAccessPointListRequest()
        {
        }
        public GetAccessPointListRequest(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAccessPointListResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAccessPointListResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public string NextStartReference;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        [XmlElement("AccessPoint")]
        public AccessPoint[] AccessPoint;
        public GetAccessPointListResponse()
        {
        }
        public GetAccessPointListResponse(string NextStartReference, AccessPoint[] AccessPoint)
        {
            this.NextStartReference = NextStartReference;
            this.AccessPoint = AccessPoint;
        }
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "RemoveAccessPointResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class RemoveAccessPointResponse
    {
        public RemoveAccessPointResponse()
        {
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAreaList", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAreaListRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public int Limit;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        public string StartReference;
        public GetAreaListRequest()
        {
        }
        public GetAreaListRequest(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAreaListResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAreaListResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public string NextStartReference;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        [XmlElement("Area")]
        public Area[] Area;
        public GetAreaListResponse()
        {
        }
        public GetAreaListResponse(string NextStartReference, Area[] Area)
        {
            this.NextStartReference = NextStartReference;
            this.Area = Area;
        }
    }
    [EditorBrowsableAttribute(EditorBrowsableState.Advanced)]
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "RemoveAreaResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class RemoveAreaResponse
    {
        public RemoveAreaResponse()
        {
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAccessControllerInfoList", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAccessControllerInfoListRequest
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public int Limit;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        public string StartReference;
        public GetAccessControllerInfoListRequest()
        {
        }
        public GetAccessControllerInfoListRequest(int Limit, string StartReference)
        {
            this.Limit = Limit;
            this.StartReference = StartReference;
        }
    }
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [MessageContract(WrapperName = "GetAccessControllerInfoListResponse", WrapperNamespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", IsWrapped = true)]
    internal class GetAccessControllerInfoListResponse
    {
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 0)]
        public string NextStartReference;
        [MessageBodyMember(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl", Order = 1)]
        [XmlElement("AccessControllerInfo")]
        public AccessControllerInfo[] AccessControllerInfo;
        public GetAccessControllerInfoListResponse()
        {
        }
        public GetAccessControllerInfoListResponse(string NextStartReference, AccessControllerInfo[] AccessControllerInfo)
        {
            this.NextStartReference = NextStartReference;
            this.AccessControllerInfo = AccessControllerInfo;
        }
    }
}
