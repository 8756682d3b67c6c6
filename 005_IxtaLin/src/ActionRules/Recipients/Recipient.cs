/*
 * Base for all recipient types: a protocol tag, a template id and a name/value parameter
 * collection that subclasses read and write through their properties.
 */
namespace IxtaLin.ActionRules.Recipients
{
    using System.Collections.Specialized;
    using System.Linq;

    public abstract class Recipient
    {
        protected Recipient(ProtocolType protocolType)
        {
            this.ProtocolType = protocolType;
            this.Parameters = new NameValueCollection();
        }

        public ProtocolType ProtocolType { get; private set; }

        public NameValueCollection Parameters { get; private set; }

        public abstract string TemplateId { get; }

        /// <summary>
        /// Copies a key only when present, so absent keys stay unset and their getters return null.
        /// The presence check matches the key's case exactly.
        /// </summary>
        protected void SetValue(string key, NameValueCollection parameters)
        {
            if (parameters.AllKeys.Contains(key))
            {
                this.Parameters.Set(key, parameters.Get(key));
            }
        }
    }
}
