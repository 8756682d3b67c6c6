using System;
using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;
using IxtaLin.ActionRules.Actions.V1;

// ReSharper disable InconsistentNaming

namespace IxtaLin.ActionRules.Actions.V2
{
    /// <summary>
    /// A 'toggle' action gets its input from the parameters that describe a certain port of the device (all except output action)
    /// at a certain level (low or high) and a certain duration (as specified by a timer).
    /// </summary>
    public abstract class ToggleIOBase : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="ToggleIOBase"/> from existing <paramref name="parameters"/>.
        /// </summary>
        protected internal ToggleIOBase(
            string id,
            string name,
            NameValueCollection parameters)
            : base(id, name)
        {
            // Only the port is checked up front, so a bad value fails here and not later in the
            // Port getter; the state is checked only when State is read.
            Parameter.RequiresNotNull<NameValueCollection>(parameters);
            ThrowIfNotInteger(parameters.Get("port"));

            // Values are copied as the device sent them, so a state other than "low" or "high" is
            // kept and only throws when State is read.
            SetValue("port", parameters);
            SetValue("state", parameters);
        }

        /// <summary>
        /// Creates an instance of <see cref="ToggleIOBase"/>.
        /// </summary>
        /// <param name="name">Name of the action.</param>
        /// <param name="port">Index of the IO port to use.</param>
        /// <param name="state">State of the port: Low (open) or High (closed, connected).</param>
        protected internal ToggleIOBase(string name, int port, IOState state) : base(id: null, name: name)
        {
            // Zero is a valid port index; only negative indexes are refused.
            Parameter.Requires(port >= 0);

            Port  = port;
            State = state;
        }

        /// <summary>
        /// Gets the index of the port used to toggle the IO.
        /// </summary>
        public int Port
        {
            // The port is stored as an invariant-culture string, so reading it parses it back each
            // time and gives the same digits on any locale.
            get => int.Parse(Parameters.Get("port"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("port", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the state of the port.
        /// </summary>
        public IOState State
        {
            get => ConvertFrom(Parameters.Get("state"));
            private set => Parameters.Set("state", ConvertFrom(value));
        }

        /// <summary>
        /// The mapping is exact and case-sensitive, so "Low" or "HIGH" from a device throws rather
        /// than being coerced.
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
        /// Writes the lower-case form that the reading overload accepts, so a value written here
        /// always reads back unchanged.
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
