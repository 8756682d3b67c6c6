/*
 * Describes an HTTP upload target stored as string parameters on the base recipient, exposing the
 * upload URL, credentials and optional proxy settings through typed properties bound to fixed
 * keys. Objects come either from validated arguments in the public constructor or from a parameter
 * collection copied key by key in the internal one.
 */
using Telvonex.Core;
using System;
using System.Collections.Specialized;
using System.Globalization;
namespace IxtaLin.ActionRules.Recipients
{
	public class Http : Recipient
	{
		public Uri UploadUrl
		{
			get
			{
				// The stored string is parsed as either an absolute or a relative URI.
				return new Uri(base.Parameters.Get("upload_url"), UriKind.RelativeOrAbsolute);
			}
			private set
			{
				// OriginalString keeps the text exactly as given, so the getter rebuilds the same
				// URI, whether it was relative or absolute.
				base.Parameters.Set("upload_url", value.OriginalString);
			}
		}
		public string UserName
		{
			get
			{
				return base.Parameters.Get("login");
			}
			private set
			{
				base.Parameters.Set("login", value);
			}
		}
		public string Password
		{
			get
			{
				return base.Parameters.Get("password");
			}
			private set
			{
				base.Parameters.Set("password", value);
			}
		}
		public string ProxyHost
		{
			get
			{
				return base.Parameters.Get("proxy_host");
			}
			private set
			{
				base.Parameters.Set("proxy_host", value);
			}
		}
		public int ProxyPort
		{
			get
			{
				// Throws if the stored proxy port text is not an integer; the public constructor's
				// default stores "0", which reads back as 0.
				return int.Parse(base.Parameters.Get("proxy_port"), CultureInfo.InvariantCulture);
			}
			private set
			{
				base.Parameters.Set("proxy_port", value.ToString(CultureInfo.InvariantCulture));
			}
		}
		public string ProxyUserName
		{
			get
			{
				return base.Parameters.Get("proxy_login");
			}
			private set
			{
				base.Parameters.Set("proxy_login", value);
			}
		}
		public string ProxyPassword
		{
			get
			{
				return base.Parameters.Get("proxy_password");
			}
			private set
			{
				base.Parameters.Set("proxy_password", value);
			}
		}
		public override string TemplateId => "com.telvonex.recipient.http";
		public Http(Uri uploadUrl, string userName, string password, string proxyHost = null, int proxyPort = 0, string proxyUserName = null, string proxyPassword = null)
			: base(ProtocolType.Http)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(uploadUrl, "uploadUrl");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(userName, "userName");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(password, "password");
			// The proxy fields are optional: only the port is range-checked (0 to 65535), and a
			// null proxy host, user name or password is stored as given.
			Telvonex.Core.Contracts.Parameter.Requires(0 <= proxyPort && proxyPort < 65536, "proxyPort");
			UploadUrl = uploadUrl;
			UserName = userName;
			Password = password;
			ProxyHost = proxyHost;
			ProxyPort = proxyPort;
			ProxyUserName = proxyUserName;
			ProxyPassword = proxyPassword;
			// Added after the other keys; qos starts at "0" here but comes from the collection in
			// the internal constructor.
			base.Parameters.Add("qos", "0");
		}
		internal Http(NameValueCollection parameters)
			: base(ProtocolType.Http)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, "parameters");
			SetValue("upload_url", parameters);
			SetValue("login", parameters);
			SetValue("password", parameters);
			SetValue("proxy_host", parameters);
			SetValue("proxy_port", parameters);
			SetValue("proxy_login", parameters);
			SetValue("proxy_password", parameters);
			SetValue("qos", parameters);
		}
	}
}
