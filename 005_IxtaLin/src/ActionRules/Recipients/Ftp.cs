/*
 * Describes an FTP upload target as a set of string parameters kept by the base recipient, with
 * typed properties that read and write fixed keys such as "host", "port" and "passive". The public
 * constructor validates its arguments and writes every key, while the internal one copies the same
 * keys from an existing collection, so both produce the same parameter layout.
 */
using Telvonex.Core;
using System.Collections.Specialized;
using System.Globalization;
namespace IxtaLin.ActionRules.Recipients
{
	public class Ftp : Recipient
	{
		public string Host
		{
			get
			{
				return base.Parameters.Get("host");
			}
			private set
			{
				base.Parameters.Set("host", value);
			}
		}
		public int Port
		{
			get
			{
				// Parsed with the invariant culture to match the setter, so "21" round-trips to 21
				// on any locale; stored text that is not an integer makes this getter throw.
				return int.Parse(base.Parameters.Get("port"), CultureInfo.InvariantCulture);
			}
			private set
			{
				base.Parameters.Set("port", value.ToString(CultureInfo.InvariantCulture));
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
		public string UploadPath
		{
			get
			{
				return base.Parameters.Get("upload_path");
			}
			private set
			{
				base.Parameters.Set("upload_path", value);
			}
		}
		public bool IsPassive
		{
			get
			{
				// Only the exact text "1" counts as true; "0", any other value or a missing entry
				// reads as false.
				return base.Parameters.Get("passive") == "1";
			}
			private set
			{
				base.Parameters.Set("passive", value ? "1" : "0");
			}
		}
		public bool IsTemporary
		{
			get
			{
				return base.Parameters.Get("temporary") == "1";
			}
			private set
			{
				base.Parameters.Set("temporary", value ? "1" : "0");
			}
		}
		public override string TemplateId => "com.telvonex.recipient.ftp";
		public Ftp(string host, int port, string userName, string password, string uploadPath, bool isPassive = true, bool isTemporary = false)
			: base(ProtocolType.Ftp)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(host, "host");
			// Accepts 0 through 65535; 65536 or -1 fails the check before any parameter is
			// written.
			Telvonex.Core.Contracts.Parameter.Requires(0 <= port && port < 65536, "port");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(userName, "userName");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(password, "password");
			Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(uploadPath, "uploadPath");
			Host = host;
			Port = port;
			UserName = userName;
			Password = password;
			UploadPath = uploadPath;
			IsPassive = isPassive;
			IsTemporary = isTemporary;
			// The public constructor always starts with qos "0"; the internal constructor takes
			// qos from the supplied collection instead.
			base.Parameters.Add("qos", "0");
		}
		internal Ftp(NameValueCollection parameters)
			: base(ProtocolType.Ftp)
		{
			Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, "parameters");
			SetValue("host", parameters);
			SetValue("port", parameters);
			SetValue("login", parameters);
			SetValue("password", parameters);
			SetValue("upload_path", parameters);
			SetValue("passive", parameters);
			SetValue("temporary", parameters);
			SetValue("qos", parameters);
		}
	}
}
