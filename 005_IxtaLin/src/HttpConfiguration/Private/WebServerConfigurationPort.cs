namespace IxtaLin.HttpConfiguration.Private
{
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.ServiceModel;
	using System.ServiceModel.Channels;
	using System.Threading.Tasks;
	using System.Xml.Serialization;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/webserver")]
	public class UnknownCertificateIdFault
	{
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telvonex.com/branenor/ws/cert")]
	public class CertificateSet
	{
		private string[] certificatesField;

		private string[] cACertificatesField;

		private string[] trustedCertificatesField;

		[System.Xml.Serialization.XmlArrayAttribute(Order = 0)]
		[System.Xml.Serialization.XmlArrayItemAttribute("Id", DataType = "token", IsNullable = false)]
		public string[] Certificates
		{
			get
			{
				return this.certificatesField;
			}
			set
			{
				this.certificatesField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayAttribute(Order = 1)]
		[System.Xml.Serialization.XmlArrayItemAttribute("Id", DataType = "token", IsNullable = false)]
		public string[] CACertificates
		{
			get
			{
				return this.cACertificatesField;
			}
			set
			{
				this.cACertificatesField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayAttribute(Order = 2)]
		[System.Xml.Serialization.XmlArrayItemAttribute("Id", DataType = "token", IsNullable = false)]
		public string[] TrustedCertificates
		{
			get
			{
				return this.trustedCertificatesField;
			}
			set
			{
				this.trustedCertificatesField = value;
			}
		}
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telvonex.com/branenor/ws/webserver")]
	public class ConnectionPolicies
	{
		private ConnectionPolicy adminField;

		private ConnectionPolicy operatorField;

		private bool operatorFieldSpecified;

		private ConnectionPolicy viewerField;

		private bool viewerFieldSpecified;

		[System.Xml.Serialization.XmlElementAttribute(Order = 0)]
		public ConnectionPolicy Admin
		{
			get
			{
				return this.adminField;
			}
			set
			{
				this.adminField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 1)]
		public ConnectionPolicy Operator
		{
			get
			{
				return this.operatorField;
			}
			set
			{
				this.operatorField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool OperatorSpecified
		{
			get
			{
				return this.operatorFieldSpecified;
			}
			set
			{
				this.operatorFieldSpecified = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 2)]
		public ConnectionPolicy Viewer
		{
			get
			{
				return this.viewerField;
			}
			set
			{
				this.viewerField = value;
			}
		}

		[System.Xml.Serialization.XmlIgnoreAttribute()]
		public bool ViewerSpecified
		{
			get
			{
				return this.viewerFieldSpecified;
			}
			set
			{
				this.viewerFieldSpecified = value;
			}
		}
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.telvonex.com/branenor/ws/webserver")]
	public class Configuration
	{
		private bool tlsField;

		private ConnectionPolicies connectionPoliciesField;

		private string[] ciphersField;

		private CertificateSet certificateSetField;

		private string nameField;

		public Configuration()
		{
			this.nameField = "WebServer";
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 0)]
		public bool Tls
		{
			get
			{
				return this.tlsField;
			}
			set
			{
				this.tlsField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 1)]
		public ConnectionPolicies ConnectionPolicies
		{
			get
			{
				return this.connectionPoliciesField;
			}
			set
			{
				this.connectionPoliciesField = value;
			}
		}

		[System.Xml.Serialization.XmlArrayAttribute(Order = 2)]
		[System.Xml.Serialization.XmlArrayItemAttribute("Cipher", Namespace = "http://www.telvonex.com/branenor/ws/cert", IsNullable = false)]
		public string[] Ciphers
		{
			get
			{
				return this.ciphersField;
			}
			set
			{
				this.ciphersField = value;
			}
		}

		[System.Xml.Serialization.XmlElementAttribute(Order = 3)]
		public CertificateSet CertificateSet
		{
			get
			{
				return this.certificateSetField;
			}
			set
			{
				this.certificateSetField = value;
			}
		}

		[System.Xml.Serialization.XmlAttributeAttribute()]
		public string name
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
	}

	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.telvonex.com/branenor/ws/webserver")]
	public class InvalidCertificateConfigurationFault
	{
	}

	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
	internal class WebServerConfigurationPortClient : System.ServiceModel.ClientBase<WebServerConfigurationPort>, WebServerConfigurationPort
	{
		public WebServerConfigurationPortClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
				base(binding, remoteAddress)
		{
		}

		public void SetWebServerTlsConfiguration(HttpConfiguration.Private.Configuration Configuration)
		{
			base.Channel.SetWebServerTlsConfiguration(Configuration);
		}

		public System.Threading.Tasks.Task SetWebServerTlsConfigurationAsync(HttpConfiguration.Private.Configuration Configuration)
		{
			return base.Channel.SetWebServerTlsConfigurationAsync(Configuration);
		}

		public HttpConfiguration.Private.Configuration GetWebServerTlsConfiguration(string Name)
		{
			return base.Channel.GetWebServerTlsConfiguration(Name);
		}

		public System.Threading.Tasks.Task<HttpConfiguration.Private.Configuration> GetWebServerTlsConfigurationAsync(string Name)
		{
			return base.Channel.GetWebServerTlsConfigurationAsync(Name);
		}

		public virtual Task OpenAsync()
		{
			return Task.Factory.FromAsync(((ICommunicationObject)(this)).BeginOpen(null, null), ((ICommunicationObject)(this)).EndOpen);
		}

		public virtual Task CloseAsync()
		{
			return Task.Factory.FromAsync(((ICommunicationObject)(this)).BeginClose(null, null), ((ICommunicationObject)(this)).EndClose);
		}
	}
}
