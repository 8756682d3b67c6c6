namespace IxtaLin.ActionRules.Recipients
{
    using System.Collections.Specialized;

    /// <summary>
    /// The SMTP recipient of the fixed send-images action: the mail address with the server
    /// settings that come with it.
    /// </summary>
    public class SmtpExtended : Recipient
    {
        internal SmtpExtended(NameValueCollection parameters)
            : base(ProtocolType.Smtp)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, nameof(parameters));
            this.SetValue("address", parameters);
            this.SetValue("host", parameters);
            this.SetValue("port", parameters);
            this.SetValue("login", parameters);
            this.SetValue("password", parameters);
        }

        public string Address => this.Parameters.Get("address");

        public override string TemplateId => "com.telvonex.recipient.smtp";
    }
}
