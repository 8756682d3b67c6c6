using System.Collections.Specialized;
using Telvonex.Core.Contracts;
using IxtaLin.ActionRules.Actions.V1;

// ReSharper disable InconsistentNaming

namespace IxtaLin.ActionRules.Actions.V2
{
    /// <summary>
    /// A 'toggle' action gets its input from the parameters that describe a certain port of the device (all except output action)
    /// at a certain level (low or high) and a certain duration (as specified by a timer).
    /// </summary>
    public class ToggleIOFixed : ToggleIOBase
    {
        /// <summary>
        /// Creates an instance of <see cref="ToggleIOFixed"/>.
        /// </summary>
        /// <param name="name">Name of the action.</param>
        /// <param name="port">Index of the IO port to toggle.</param>
        /// <param name="state">State of the port: Low (open) or High (closed).</param>
        /// <param name="duration">Duration of the state change.</param>
        public ToggleIOFixed(string name, int port, IOState state, IODuration duration) : base(name: name, port: port, state: state)
        {
            // A null duration would fail at the value.ToString() call in the Duration setter, so
            // it is refused here by name.
            Parameter.RequiresNotNull<IODuration>(duration, nameof (duration));

            Duration = duration;
        }

        internal ToggleIOFixed(string id, string name, NameValueCollection parameters)
            : base(id, name, parameters)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));

            // The duration is copied as raw text; ToDuration parses it only when Duration is read,
            // so a malformed value throws there.
            SetValue("duration", parameters);
        }

        /// <summary>
        /// Gets the duration of the toggle state.
        /// </summary>
        public IODuration Duration
        {
            // "-1" and "0" come back as the shared Invert and Forever instances, so their IsInvert
            // and IsForever checks hold after a round trip.
            get => IODuration.ToDuration(Parameters.Get("duration"));
            private set => Parameters.Set("duration", value.ToString());
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.fixed.io.toggle";

        /// <inheritdoc />
        public override string TemplateType => ToggleIOFixed.TemplateId;
    }
}
