using System.Collections.Specialized;
using Telvonex.Core.Contracts;

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// An IRCutFilter action is a type of action that makes a device switch the infrared cutfilter state to either ON, OFF 
    /// or AUTO. This way the state can be turned on (for clear picture during the day) or off (for clear picture during the night) 
    /// if the <see cref="IRCutFilterState.Auto"/> is not used.
    /// </summary>
    public class IRCutFilter : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="IRCutFilter"/>.
        /// </summary>
        /// <param name="name">Name of the action</param>
        /// <param name="activeState">State of the cut filter when action is active.</param>
        /// <param name="inactiveState">State of the cut filter when action is inactive.</param>
        public IRCutFilter(string name, IRCutFilterState activeState, IRCutFilterState inactiveState) : base(id: null, name: name)
        {
            // No validation is done; any enum value outside On and Off is written as "auto".
            ActiveState = activeState;
            InactiveState = inactiveState;
        }

        internal IRCutFilter(string id, string name, NameValueCollection parameters) : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));

            SetValue("active_state", parameters);
            SetValue("inactive_state", parameters);
        }

        /// <summary>
        /// Gets the IR cut filter state that is set when the action is active.
        /// </summary>
        public IRCutFilterState ActiveState
        {
            get => ToIrCutFilterState(Parameters.Get("active_state"));
            private set => Parameters.Set("active_state", ToString(value));
        }

        /// <summary>
        /// Gets the IR cut filter state that is set when the action is inactive.
        /// </summary>
        public IRCutFilterState InactiveState
        {
            get => ToIrCutFilterState(Parameters.Get("inactive_state"));
            private set => Parameters.Set("inactive_state", ToString(value));
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.ircutfilter";

        /// <inheritdoc />
        public override string TemplateType => TemplateId;

        private static IRCutFilterState ToIrCutFilterState(string state)
        {
            // Any text other than "on" or "off", including null, reads as Auto rather than
            // throwing.
            return state == "on" ? IRCutFilterState.On : 
                   state == "off" ? IRCutFilterState.Off : IRCutFilterState.Auto;
        }

        private static string ToString(IRCutFilterState state)
        {
            switch (state)
            {
                case IRCutFilterState.On: 
                    return "on";
                case IRCutFilterState.Off: 
                    return "off";
                default : 
                    return "auto";
            }
        }
    }
}
