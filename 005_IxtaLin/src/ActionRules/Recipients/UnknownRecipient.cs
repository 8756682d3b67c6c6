/*
 * Recipient kept for unrecognised template ids, preserving the id and every parameter so the data
 * can be written back unchanged.
 */
namespace IxtaLin.ActionRules.Recipients
{
    using System.Collections.Specialized;

    public class UnknownRecipient : Recipient
    {
        private readonly string templateId;

        internal UnknownRecipient(string templateId, NameValueCollection parameters)
            : base(ProtocolType.Unknown)
        {
            Telvonex.Core.Contracts.Parameter.RequiresNotNullOrWhiteSpace(templateId, nameof(templateId));
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(parameters, nameof(parameters));

            this.templateId = templateId;

            // Copies all keys with no filtering. Values stored several times under one key
            // collapse to one comma-joined string, so a=1 and a=2 become a="1,2".
            foreach (var key in parameters.Keys)
            {
                this.Parameters.Set((string)key, parameters.Get((string)key));
            }
        }

        public override string TemplateId => this.templateId;
    }
}
