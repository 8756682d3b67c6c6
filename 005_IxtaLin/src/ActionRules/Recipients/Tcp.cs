/*
 * Recipient for a TCP endpoint. It keeps host and port as strings in the parameter collection and
 * parses the port each time it is read.
 */
namespace IxtaLin.ActionRules.Recipients
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;

    public class Tcp : Recipient
    {
        public Tcp(string host, int port)
            : base(ProtocolType.Tcp)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(host, nameof(host));
            // Accepts 0 to 65535 inclusive, the full range of a 16-bit port number.
            Telvonex.Core.Contracts.Parameter.Requires(port >= 0 && port < 65536, nameof(port));
            this.Host = host;
            this.Port = port;
            // qos is set to "0" only here. The internal constructor copies it only when the stored
            // parameters contain it.
            Parameters.Add("qos", "0");
        }

        internal Tcp(NameValueCollection parameters)
            : base(ProtocolType.Tcp)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, nameof(parameters));
            this.SetValue("host", parameters);
            this.SetValue("port", parameters);
            this.SetValue("qos", parameters);
        }

        public string Host
        {
            get => this.Parameters.Get("host");
            private set => this.Parameters.Set("host", value);
        }

        public int Port
        {
            // Parsing uses the invariant culture to match the setter, so 8080 is stored as "8080"
            // and reads back as 8080. A missing key makes Int32.Parse throw ArgumentNullException;
            // a non-numeric value makes it throw FormatException.
            get => Int32.Parse(this.Parameters.Get("port"), CultureInfo.InvariantCulture);
            private set => this.Parameters.Set("port", value.ToString(CultureInfo.InvariantCulture));
        }

        public override string TemplateId => "com.telvonex.recipient.tcp";
    }
}
