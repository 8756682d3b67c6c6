using System.Collections.Specialized;
using IxtaLin.ActionRules.Recipients;
using System;
using System.Globalization;
using System.Linq;

namespace IxtaLin.ActionRules.Actions
{
    /// <summary>
    /// An Action specifies an operation (e.g. an HTTP notification) to be performed.
    /// </summary>
    public abstract class Action
    {
        /// <summary>
        /// Parameters starts empty. Subclasses fill it through SetValue or their own setters.
        /// </summary>
        protected Action(string id, string name)
        {
            Id = id;
            Name = name;
            Parameters = new NameValueCollection();
        }

        /// <summary>
        /// Gets the type of the action. Each type maps to a template within the
        /// Action Rules in BRANENOR.
        /// </summary>
        public abstract string TemplateType { get; }

        /// <summary>
        /// Gets the Id of the Action. You can think of the Id as the connection between
        /// an <see cref="ActionRule"/> and an <see cref="Action"/>.
        /// </summary>
        public string Id { get; internal set; }

        /// <summary>
        /// Gets the name of the Action used in the UI, e.g. when you browse a list
        /// of Actions.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The base returns null. Subclasses with a recipient override this.
        /// </summary>
        public virtual Recipient Recipient
        {
            get { return null; }
        }


        /// <summary>
        /// Gets the <see cref="NameValueCollection"/> containing the extra required parameters
        /// for the action. Those parameters has one-to-one relation to the <i>param</i> elements
        /// in the Action Rules schema. 
        /// The exact parameters required depends on the type of the Action.
        /// </summary>
        public NameValueCollection Parameters { get; }

        /// <summary>
        /// Sets the value of key in the Parameters collection, possibly overriding the
        /// existing value. If the parameters doesn't contain the key, the method does nothing.
        /// </summary>
        /// <param name="key">The name of the key in the Parameters collection.</param>
        /// <param name="parameters">The HTTP parameters from the REST request.</param>
        protected void SetValue(string key, NameValueCollection parameters)
        {
            // Missing keys are skipped, so absent optional values leave earlier parameters
            // untouched.
            if (parameters.AllKeys.Contains(key))
            {
                Parameters.Set(key, parameters.Get(key));
            }
        }

        /// <summary>
        /// Throws <see cref="BranenorProtocolException"/> if the string cannot be
        /// parsed as a valid integer.
        /// </summary>
        /// <param name="parameter">The string that should represent an integer.</param>
        protected static void ThrowIfNotInteger(string parameter)
        {
            // Null or empty values pass, because they count as absent rather than malformed.
            if (string.IsNullOrEmpty(parameter))
            {
                return;
            }

            // NumberStyles.None rejects signs, spaces and separators. For example, "-1" and " 5"
            // both fail.
            if (!int.TryParse(parameter, NumberStyles.None, CultureInfo.InvariantCulture, out int _))
            {
                    throw new BranenorProtocolException(
                        String.Format(CultureInfo.InvariantCulture,
                            "Failed to parse {0} to an integer", parameter), null);
            }
        }

        /// <summary>
        /// Throws exception if recipient is null.
        /// </summary>
        /// <param name="recipient">An <see cref="Recipient" />.</param>
        protected static void ThrowIfRecipientIsNull(Recipient recipient)
        {
            if (recipient == null)
            {
                throw new BranenorProtocolException("recipient cannot be null.", null);
            }
        }

        /// <summary>
        /// Sets the value of key in the Parameters collection overriding any old
        /// value.
        /// </summary>
        /// <param name="key">The key in the parameters collection</param>
        /// <param name="value">The new value associated with the key.</param>
        protected void SetValue(string key, int value)
        {
            // The invariant culture keeps digits free of culture-specific formatting.
            Parameters.Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the integer value associated with the parameters key.
        /// </summary>
        /// <param name="parameter">The parameter to lookup, may not be <c>null</c>.</param>
        /// <returns>The value associated with the key.</returns>
        /// <exception cref="BranenorProtocolException">The value cannot be parsed to an integer.</exception>
        protected int GetValue(string parameter)
        {
            // NumberStyles.Integer accepts a leading sign and surrounding whitespace. A missing
            // key yields null and throws.
            if (int.TryParse(Parameters.Get(parameter), NumberStyles.Integer, CultureInfo.InvariantCulture, out int result))
            {
                return result;
            }
            throw new BranenorProtocolException(
                string.Format(CultureInfo.InvariantCulture, "{0} could not be parsed as an integer.", parameter), null);
        }
    }
}
