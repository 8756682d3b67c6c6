/*
 * Recipient that sends by SMTP to one address, stored under the "address" parameter.
 */
namespace IxtaLin.ActionRules.Recipients
{
    using System.Collections.Specialized;

    public class Smtp : Recipient
    {
        /// <summary>
        /// Rejects a null or blank address before storing it.
        /// </summary>
        public Smtp(string address)
            : base(ProtocolType.Smtp)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(address, nameof(address));

            this.Address = address;
        }

        internal Smtp(NameValueCollection parameters)
            : base(ProtocolType.Smtp)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, nameof(parameters));
            // If the stored parameters lack "address", Address reads back as null.
            this.SetValue("address", parameters);
        }

        public string Address
        {
            get => this.Parameters.Get("address");
            private set => this.Parameters.Set("address", value);
        }

        public override string TemplateId => "com.telvonex.recipient.smtp";
    }
}
