/*
 * Represents an action of any template by keeping the template id as given and copying the
 * supplied parameters into the action's own collection; the conversion classes hand back their
 * results in this form.
 */
using System.Collections.Specialized;
using Telvonex.Core.Contracts;

namespace IxtaLin.ActionRules.Actions
{
    public class UnknownAction : Action
    {
        private readonly string templateId;

        public UnknownAction(string templateId, string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(templateId, nameof(templateId));
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            this.templateId = templateId;

            // Get joins several values stored under one key with commas, so each key is copied as
            // one combined value.
            foreach (var key in parameters.Keys)
            {
                Parameters.Set((string)key, parameters.Get((string)key));
            }
        }

        public override string TemplateType
        {
            get { return templateId; }
        }
    }
}
