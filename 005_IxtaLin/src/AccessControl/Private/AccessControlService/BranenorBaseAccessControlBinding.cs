using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;

namespace IxtaLin.AccessControl.Services.AccessControlService
{
    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class ServiceCapabilities
    {
        private System.Xml.XmlElement[] anyField;
        private uint maxLimitField;
        private bool disableCredentialField;
        private bool disableCredentialFieldSpecified;
        private bool getAccessPointField;
        private bool getAccessPointFieldSpecified;
        private bool setAccessPointField;
        private bool setAccessPointFieldSpecified;
        private bool removeAccessPointField;
        private bool removeAccessPointFieldSpecified;
        private bool getAreaField;
        private bool getAreaFieldSpecified;
        private bool setAreaField;
        private bool setAreaFieldSpecified;
        private bool removeAreaField;
        private bool removeAreaFieldSpecified;
        private bool getCredentialField;
        private bool getCredentialFieldSpecified;
        private bool setCredentialField;
        private bool setCredentialFieldSpecified;
        private bool removeCredentialField;
        private bool removeCredentialFieldSpecified;
        private bool standardAttributesSupportedField;
        private bool standardAttributesSupportedFieldSpecified;
        private bool vendorAttributesSupportedField;
        private bool vendorAttributesSupportedFieldSpecified;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 0)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public uint MaxLimit
        {
            get => this.maxLimitField;
            set => this.maxLimitField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool DisableCredential
        {
            get => this.disableCredentialField;
            set => this.disableCredentialField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool DisableCredentialSpecified
        {
            get => this.disableCredentialFieldSpecified;
            set => this.disableCredentialFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool GetAccessPoint
        {
            get => this.getAccessPointField;
            set => this.getAccessPointField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool GetAccessPointSpecified
        {
            get => this.getAccessPointFieldSpecified;
            set => this.getAccessPointFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool SetAccessPoint
        {
            get => this.setAccessPointField;
            set => this.setAccessPointField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SetAccessPointSpecified
        {
            get => this.setAccessPointFieldSpecified;
            set => this.setAccessPointFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool RemoveAccessPoint
        {
            get => this.removeAccessPointField;
            set => this.removeAccessPointField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool RemoveAccessPointSpecified
        {
            get => this.removeAccessPointFieldSpecified;
            set => this.removeAccessPointFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool GetArea
        {
            get => this.getAreaField;
            set => this.getAreaField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool GetAreaSpecified
        {
            get => this.getAreaFieldSpecified;
            set => this.getAreaFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool SetArea
        {
            get => this.setAreaField;
            set => this.setAreaField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SetAreaSpecified
        {
            get => this.setAreaFieldSpecified;
            set => this.setAreaFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool RemoveArea
        {
            get => this.removeAreaField;
            set => this.removeAreaField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool RemoveAreaSpecified
        {
            get => this.removeAreaFieldSpecified;
            set => this.removeAreaFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool GetCredential
        {
            get => this.getCredentialField;
            set => this.getCredentialField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool GetCredentialSpecified
        {
            get => this.getCredentialFieldSpecified;
            set => this.getCredentialFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool SetCredential
        {
            get => this.setCredentialField;
            set => this.setCredentialField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool SetCredentialSpecified
        {
            get => this.setCredentialFieldSpecified;
            set => this.setCredentialFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool RemoveCredential
        {
            get => this.removeCredentialField;
            set => this.removeCredentialField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool RemoveCredentialSpecified
        {
            get => this.removeCredentialFieldSpecified;
            set => this.removeCredentialFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool StandardAttributesSupported
        {
            get => this.standardAttributesSupportedField;
            set => this.standardAttributesSupportedField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool StandardAttributesSupportedSpecified
        {
            get => this.standardAttributesSupportedFieldSpecified;
            set => this.standardAttributesSupportedFieldSpecified = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public bool VendorAttributesSupported
        {
            get => this.vendorAttributesSupportedField;
            set => this.vendorAttributesSupportedField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool VendorAttributesSupportedSpecified
        {
            get => this.vendorAttributesSupportedFieldSpecified;
            set => this.vendorAttributesSupportedFieldSpecified = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "RuleOperator", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class RuleOperator1
    {
        private string nameField;
        private string descriptionField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string Description
        {
            get => this.descriptionField;
            set => this.descriptionField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 2)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "IdMatchOperator", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class IdMatchOperator1
    {
        private string nameField;
        private string descriptionField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string Description
        {
            get => this.descriptionField;
            set => this.descriptionField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 2)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "NameValue", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class NameValue1
    {
        private string nameField;
        private string valueField;

        /// <remarks/>
        [XmlAttribute]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string Value
        {
            get => this.valueField;
            set => this.valueField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class CredentialStatistics
    {
        private int numberOfCredentialsField;
        private int numberOfDisabledCredentialsField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public int NumberOfCredentials
        {
            get => this.numberOfCredentialsField;
            set => this.numberOfCredentialsField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public int NumberOfDisabledCredentials
        {
            get => this.numberOfDisabledCredentialsField;
            set => this.numberOfDisabledCredentialsField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 2)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/Config")]
    public class Configuration
    {
        private string nameField;
        private string valueField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string Value
        {
            get => this.valueField;
            set => this.valueField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessControllerConfiguration
    {
        private string deviceUUIDField;
        private Configuration[] configurationField;
        private string tokenField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string DeviceUUID
        {
            get => this.deviceUUIDField;
            set => this.deviceUUIDField = value;
        }

        /// <remarks/>
        [XmlElement("Configuration", Order = 1)]
        public Configuration[] Configuration
        {
            get => this.configurationField;
            set => this.configurationField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string token
        {
            get => this.tokenField;
            set => this.tokenField = value;
        }


        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class RuleOperator
    {
        private string nameField;
        private string descriptionField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string Description
        {
            get => this.descriptionField;
            set => this.descriptionField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 2)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class IdMatchOperator
    {
        private string nameField;
        private string descriptionField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string Description
        {
            get => this.descriptionField;
            set => this.descriptionField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 2)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }
    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class NameValue
    {
        private string nameField;
        private string valueField;

        /// <remarks/>
        [XmlAttribute]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string Value
        {
            get => this.valueField;
            set => this.valueField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/accesscontrol/wsdl")]
    public class AccessPointState
    {
        private bool enabledField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public bool Enabled
        {
            get => this.enabledField;
            set => this.enabledField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 1)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "AreaExtension", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AreaExtension1
    {
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 0)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "ActionArgument", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class ActionArgument1
    {
        private string nameField;
        private string valueField;
        private string typeField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string Value
        {
            get => this.valueField;
            set => this.valueField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string type
        {
            get => this.typeField;
            set => this.typeField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "IdPointDevice", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class IdPointDevice1
    {
        private string idPointField;
        private string deviceUUIDField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string IdPoint
        {
            get => this.idPointField;
            set => this.idPointField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string DeviceUUID
        {
            get => this.deviceUUIDField;
            set => this.deviceUUIDField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "AuthorizationProfileExtension", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AuthorizationProfileExtension1
    {
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 0)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "Rule", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class Rule1
    {
        private string nameField;
        private string[] operatorValueField;
        private string operatorNameField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlElement("OperatorValue", Order = 1)]
        public string[] OperatorValue
        {
            get => this.operatorValueField;
            set => this.operatorValueField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 2)]
        public string OperatorName
        {
            get => this.operatorNameField;
            set => this.operatorNameField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 3)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "AccessPolicy", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessPolicy1
    {
        private string[] authorizationProfileField;
        private Attribute[] attributeField;
        private string[] scheduleField;
        private string accessPointField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement("AuthorizationProfile", Order = 0)]
        public string[] AuthorizationProfile
        {
            get => this.authorizationProfileField;
            set => this.authorizationProfileField = value;
        }

        /// <remarks/>
        [XmlElement("Attribute", Order = 1)]
        public Attribute[] Attribute
        {
            get => this.attributeField;
            set => this.attributeField = value;
        }

        /// <remarks/>
        [XmlElement("Schedule", Order = 2)]
        public string[] Schedule
        {
            get => this.scheduleField;
            set => this.scheduleField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 3)]
        public string AccessPoint
        {
            get => this.accessPointField;
            set => this.accessPointField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 4)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://www.onvif.org/ver10/pacs")]
    public class Attribute
    {
        private System.Xml.XmlElement[] anyField;
        private string typeField;
        private string nameField;
        private string valueField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 0)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string type
        {
            get => this.typeField;
            set => this.typeField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string Name
        {
            get => this.nameField;
            set => this.nameField = value;
        }

        /// <remarks/>
        [XmlAttribute]
        public string Value
        {
            get => this.valueField;
            set => this.valueField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "AuthenticationProfileExtension", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AuthenticationProfileExtension1
    {
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 0)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "IdFactor", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class IdFactor1
    {
        private string idDataNameField;
        private string idMatchOperatorNameField;
        private string operatorValueField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public string IdDataName
        {
            get => this.idDataNameField;
            set => this.idDataNameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public string IdMatchOperatorName
        {
            get => this.idMatchOperatorNameField;
            set => this.idMatchOperatorNameField = value;
        }

        /// <remarks/>
        [XmlElement(Order = 2)]
        public string OperatorValue
        {
            get => this.operatorValueField;
            set => this.operatorValueField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 3)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }

    /// <remarks/>
    [Serializable]
    [GeneratedCode("svcutil", "4.7.3081.0")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(TypeName = "CredentialAccessProfile", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class CredentialAccessProfile1
    {
        private System.DateTime validFromField;
        private bool validFromFieldSpecified;
        private System.DateTime validToField;
        private bool validToFieldSpecified;
        private string accessProfileField;
        private System.Xml.XmlElement[] anyField;
        private System.Xml.XmlAttribute[] anyAttrField;

        /// <remarks/>
        [XmlElement(Order = 0)]
        public System.DateTime ValidFrom
        {
            get => this.validFromField;
            set => this.validFromField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool ValidFromSpecified
        {
            get => this.validFromFieldSpecified;
            set => this.validFromFieldSpecified = value;
        }

        /// <remarks/>
        [XmlElement(Order = 1)]
        public System.DateTime ValidTo
        {
            get => this.validToField;
            set => this.validToField = value;
        }

        /// <remarks/>
        [XmlIgnore]
        public bool ValidToSpecified
        {
            get => this.validToFieldSpecified;
            set => this.validToFieldSpecified = value;
        }

        /// <remarks/>
        [XmlElement(Order = 2)]
        public string AccessProfile
        {
            get => this.accessProfileField;
            set => this.accessProfileField = value;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 3)]
        public System.Xml.XmlElement[] Any
        {
            get => this.anyField;
            set => this.anyField = value;
        }

        /// <remarks/>

        [System.Xml.Serialization.XmlAnyAttributeAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get => this.anyAttrField;
            set => this.anyAttrField = value;
        }
    }
}
