namespace IxtaLin.ActionRules.Actions.V1
{
    using Telvonex.Core.Contracts;
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    /// <summary>
    ///     Toggle an output port.
    /// </summary>
    public class ToggleIO : Actions.Action
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="ToggleIO"/> class.
        /// </summary>
        /// <param name="name">Action display name.</param>
        /// <param name="port">Port of device. 0 for one port or 1 and 2 for the first/second port on a multi OD device.</param>
        /// <param name="state">State output port should be in after toggle.</param>
        /// <param name="duration">Specifies the time the output port is toggled.</param>
        public ToggleIO(string name, int port, IOState state, IODuration duration)
            : base(null, name)
        {
            // Only negative ports are rejected. The upper bound depends on the device and is not
            // checked.
            Parameter.Requires(port >= 0, nameof(port));
            // State is not null-checked here because it is an enum. An undefined value throws in
            // the State setter instead.
            Parameter.RequiresNotNull(duration, nameof(duration));

            // Port is stored before State, so an unsupported state throws after Port has already
            // been written.
            this.Port = port;
            this.State = state;
            this.Duration = duration;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToggleIO"/> class.
        /// </summary>
        /// <param name="id">Action id.</param>
        /// <param name="name">Action display name.</param>
        /// <param name="parameters">Action parameters.</param>
        internal ToggleIO(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            // Only port is validated up front. State and duration are copied as text and checked
            // later, when read.
            Parameter.RequiresNotNull(parameters, nameof(parameters));

            // A missing or non-integer port throws here rather than on the first read of Port.
            ThrowIfNotInteger(parameters.Get("port"));

            this.SetValue("port", parameters);
            this.SetValue("state", parameters);
            this.SetValue("duration", parameters);
        }

        /// <summary>
        ///     Gets the port of device.
        /// </summary>
        public int Port
        {
            get { return int.Parse(this.Parameters.Get("port"), CultureInfo.InvariantCulture); }
            private set { this.Parameters.Set("port", value.ToString(CultureInfo.InvariantCulture)); }
        }

        /// <summary>
        ///     Gets the state output port should be in after toggle.
        /// </summary>
        public IOState State
        {
            // Reading throws InvalidOperationException if the stored text is anything other than
            // "low" or "high", including a missing key.
            get { return ConvertFrom(this.Parameters.Get("state")); }
            // Writing an undefined IOState value throws before Parameters is changed.
            private set { this.Parameters.Set("state", ConvertFrom(value)); }
        }

        /// <summary>
        ///     Gets the time the output port is toggled.
        /// </summary>
        public IODuration Duration
        {
            // The stored text is converted back through IODuration.ToDuration each time it is
            // read.
            get { return IODuration.ToDuration(this.Parameters.Get("duration")); }
            // The duration is stored as its ToString text and read back through ToDuration.
            private set { this.Parameters.Set("duration", value.ToString()); }
        }

        /// <summary>
        ///     Gets the template id.
        /// </summary>
        public static string TemplateId
        {
            get { return "com.telvonex.action.io.toggle"; }
        }

        /// <inheritdoc />
        public override string TemplateType
        {
            get { return TemplateId; }
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Low" or "HIGH" are rejected.
        /// </summary>
        private static IOState ConvertFrom(string state)
        {
            switch (state)
            {
                case "low":
                    return IOState.Low;

                case "high":
                    return IOState.High;

                default:
                    throw new InvalidOperationException("Unsupported state: " + state);
            }
        }

        /// <summary>
        /// This is the reverse of the string overload. Together they round-trip "low" and "high".
        /// </summary>
        private static string ConvertFrom(IOState state)
        {
            switch (state)
            {
                case IOState.Low:
                    return "low";

                case IOState.High:
                    return "high";

                default:
                    throw new InvalidOperationException("Unsupported state: " + state);
            }
        }
    }
}
