namespace IxtaLin.AccessControl.Services.AccessControlService
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Xml.Serialization;

    /// <summary>Base of every PACS item: the token that names it.</summary>
    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0"), DebuggerStepThrough()]
    [XmlInclude(typeof(AccessPointInfoBase))]
    [XmlInclude(typeof(AccessPoint1))]
    [XmlType(Namespace = "http://www.onvif.org/ver10/pacs")]
    public class DataEntity
    {
        private string tokenField;

        [XmlAttribute]
        public string token
        {
            get { return this.tokenField; }
            set { this.tokenField = value; }
        }
    }
}
