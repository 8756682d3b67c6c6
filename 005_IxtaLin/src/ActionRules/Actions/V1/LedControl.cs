using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using Telvonex.Core.Contracts;
using IxtaLin.ActionRules.Actions.V2;

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// The LedControl action is a type of action that makes it possible to control the state of the LEDs when triggered.
    /// Note: This type of action is supported only on products that have LEDs.
    /// </summary>
    public class LedControl : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="LedControl"/>.
        /// </summary>
        /// <param name="name">Name of the action.</param>
        /// <param name="led">Led to control (example 'Status LED', 'Power LED')</param>
        /// <param name="colors">Available states for the light (red, green amber or off)</param>
        /// <param name="duration">How long the LEDs should shine (either 'once' or 'forever').</param>
        /// <param name="interval">The flashing interval (in milliseconds).</param>
        public LedControl(string name, string led, IEnumerable<LedColor> colors, LedDuration duration,
            int interval) : base(id: null, name: name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(led, nameof (led));
            Parameter.RequiresNotNull<IEnumerable<LedColor>>(colors, nameof (colors));
            // An empty list is refused because it would be written as an empty "color" value.
            Parameter.Requires(colors.Any(), "colors must not be empty");
            Parameter.RequiresNotNull<LedDuration>(duration, nameof (duration));
            // The flashing interval must be at least 1 millisecond.
            Parameter.Requires(interval > 0, "interval must be positive");

            Led = led;
            Colors = colors;
            Duration = duration;
            Interval = interval;
        }

        internal LedControl(string id, string name, NameValueCollection parameters) : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));
            // Only the interval is checked as a number, since it is the only value parsed with
            // int.Parse.
            ThrowIfNotInteger(parameters.Get("interval"));

            SetValue("led", parameters);
            SetValue("color", parameters);
            SetValue("duration", parameters);
            SetValue("interval", parameters);
        }

        /// <summary>
        /// Gets the led of the action.
        /// </summary>
        public string Led
        {
            get => Parameters.Get("led");
            private set => Parameters.Set("led", value);
        }

        /// <summary>
        /// Gets the color of the led of the action.
        /// </summary>
        public IEnumerable<LedColor> Colors
        {
            get => ToLedColors(Parameters.Get("color"));
            private set => Parameters.Set("color", ToString(value));
        }

        /// <summary>
        /// Gets the duration of the led of the action.
        /// </summary>
        public LedDuration Duration
        {
            get => LedDuration.ToDuration(Parameters.Get("duration"));
            private set => Parameters.Set("duration", value.ToString());
        }

        /// <summary>
        /// Gets the interval in milliseconds for how often the light should flash.
        /// </summary>
        public int Interval
        {
            get => int.Parse(Parameters.Get("interval"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("interval", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.ledcontrol";

        /// <inheritdoc />
        public override string TemplateType => TemplateId;

        private static IEnumerable<LedColor> ToLedColors(string colors)
        {
            // Splits a comma list such as "red, green" into Red and Green; a missing "color" key
            // makes this throw.
            return colors.Split(',').Select(color => ToLedColor(color.Trim()));
        }

        private static LedColor ToLedColor(string color)
        {
            if (color == "amber")
            {
                return LedColor.Amber;
            }

            if (color == "green")
            {
                return LedColor.Green;
            }

            if (color == "red")
            {
                return LedColor.Red;
            }

            // Unknown names, "none" included, all map to None, so a stray value does not throw.
            return LedColor.None;
        }

        private static string ToString(IEnumerable<LedColor> colors)
        {
            // Joins with plain commas, for example Red and Amber become "red,amber".
            return string.Join(",", colors.Select(ToString));
        }

        private static string ToString(LedColor color)
        {
            switch (color)
            {
                case LedColor.Amber: 
                    return "amber";
                case LedColor.Green: 
                    return "green";
                case LedColor.Red: 
                    return "red";
                default: 
                    return "none";
            }
        }
    }
}
