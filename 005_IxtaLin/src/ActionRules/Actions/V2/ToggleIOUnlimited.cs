using System.Collections.Specialized;
using IxtaLin.ActionRules.Actions.V1;

// ReSharper disable InconsistentNaming

namespace IxtaLin.ActionRules.Actions.V2
{
    /// <summary>
    /// A 'toggle' action gets its input from the parameters that describe a certain port of the device (all except output action)
    /// at a certain level (low or high) and a certain duration (as specified by a timer).
    /// </summary>
    public class ToggleIOUnlimited : ToggleIOBase
    {
        /// <summary>
        /// Creates an instance of <see cref="ToggleIOUnlimited"/>.
        /// </summary>
        /// <param name="name">Name of the action.</param>
        /// <param name="port">Index of the IO port to toggle.</param>
        /// <param name="state">State of the port: Low (open) or High (closed).</param>
        public ToggleIOUnlimited(string name, int port, IOState state) : base(name: name, port: port, state: state)
        {
        }

        /// <summary>
        /// Only port and state are read from the parameters; this template has no duration.
        /// </summary>
        internal ToggleIOUnlimited(string id, string name, NameValueCollection parameters) : base(id, name, parameters)
        {
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.unlimited.io.toggle";

        /// <inheritdoc />
        public override string TemplateType => ToggleIOUnlimited.TemplateId;
    }
}
