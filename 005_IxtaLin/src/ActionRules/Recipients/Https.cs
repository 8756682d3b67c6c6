/*
 * Describes an HTTPS upload target: the same parameter-backed URL, credential and proxy properties
 * as the plain HTTP recipient, plus a flag stored under "accept_self_signed". The public
 * constructor validates and writes each key, ending with qos "0"; the internal constructor copies
 * the same keys, including qos, from a supplied collection.
 */
using Telvonex.Core;
using System;
using System.Collections.Specialized;
using System.Globalization;
namespace IxtaLin.ActionRules.Recipients
{
	public class Https : Recipient
	{
		public Uri UploadUrl
		{
			get
			{
				// This is parsed as relative or absolute, so both kinds of upload URL can be
				// read.
				return new Uri(base.Parameters.Get("upload_url"), UriKind.RelativeOrAbsolute);
			}
			private set
			{
				// Stores OriginalString so the getter's relative-or-absolute parse yields the same
				// URI text that was passed in.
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
				// Invariant-culture parsing mirrors the setter; non-integer text under
				// "proxy_port" makes this getter throw.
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
		public bool IsAcceptingSelfSignedCertificate
		{
			get
			{
				// True only for the exact text "1"; the setter writes "1" or "0", and anything
				// else, including a missing key, reads as false.
				return base.Parameters.Get("accept_self_signed") == "1";
			}
			private set
			{
				base.Parameters.Set("accept_self_signed", value ? "1" : "0");
			}
		}
		public override string TemplateId => "com.telvonex.recipient.https";
		public Https(Uri uploadUrl, string userName, string password, string proxyHost = null, int proxyPort = 0, string proxyUserName = null, string proxyPassword = null, bool isAcceptingSelfSignedCertificate = false)
			: base(ProtocolType.Https)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(uploadUrl, "uploadUrl");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(userName, "userName");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(password, "password");
			// Only the proxy port is checked; its default 0 passes, and a null proxy host or null
			// proxy credentials are written as given.
			Telvonex.Core.Contracts.Parameter.Requires(0 <= proxyPort && proxyPort < 65536, "proxyPort");
			UploadUrl = uploadUrl;
			UserName = userName;
			Password = password;
			ProxyHost = proxyHost;
			ProxyPort = proxyPort;
			ProxyUserName = proxyUserName;
			ProxyPassword = proxyPassword;
			// Defaults to false, which is stored as "0".
			IsAcceptingSelfSignedCertificate = isAcceptingSelfSignedCertificate;
			base.Parameters.Add("qos", "0");
		}
		/// <summary>
		/// Apart from the null check on the collection, this constructor itself checks none of the
		/// values it copies.
		/// </summary>
		internal Https(NameValueCollection parameters)
			: base(ProtocolType.Https)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, "parameters");
			SetValue("upload_url", parameters);
			SetValue("login", parameters);
			SetValue("password", parameters);
			SetValue("proxy_host", parameters);
			SetValue("proxy_port", parameters);
			SetValue("proxy_login", parameters);
			SetValue("proxy_password", parameters);
			SetValue("accept_self_signed", parameters);
			SetValue("qos", parameters);
		}
	}
}
