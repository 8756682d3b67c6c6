namespace IxtaLin.AccessControl.Services.AccessControlService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>The vendor port's access point: the members the clients read.</summary>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlType(TypeName = "AccessPoint", Namespace = "http://www.telvonex.com/branenor/ws/pacs")]
    public class AccessPoint1 : DataEntity
    {
        private string nameField;
        private string entityField;
        private string doorDeviceUUIDField;
        private Attribute[] attributeField;

        [XmlElement(Order = 0)]
        public string Name
        {
            get { return this.nameField; }
            set { this.nameField = value; }
        }

        [XmlElement(Order = 1)]
        public string Entity
        {
            get { return this.entityField; }
            set { this.entityField = value; }
        }

        [XmlElement(Order = 2)]
        public string DoorDeviceUUID
        {
            get { return this.doorDeviceUUIDField; }
            set { this.doorDeviceUUIDField = value; }
        }

        [XmlElement("Attribute", Order = 3)]
        public Attribute[] Attribute
        {
            get { return this.attributeField; }
            set { this.attributeField = value; }
        }
    }
}
