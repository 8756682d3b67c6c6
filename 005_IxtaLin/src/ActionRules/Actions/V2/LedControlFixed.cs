using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;

namespace IxtaLin.ActionRules.Actions.V2
{
    /// <summary>
    /// A LedControl action specifies the color(s) of a led in the device.
    /// </summary>
    public class LedControlFixed : Action
    {
        /// <summary>
        /// The public constructor leaves Id null. It is set later through the internal setter.
        /// </summary>
        public LedControlFixed(string name, string led, IEnumerable<LedColor> colors, LedDuration duration, int interval)
            : base(null, name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(led, nameof(led));
            Parameter.RequiresNotNull(colors, nameof(colors));
            Parameter.Requires(colors.Any(), $"{nameof(colors)} must not be empty");
            Parameter.RequiresNotNull(duration, nameof(duration));
            // A positive interval is required even when a single color makes the interval
            // irrelevant.
            Parameter.Requires(interval > 0, $"{nameof(interval)} must be positive");

            Led = led;
            Colors = colors;
            Duration = duration;
            Interval = interval;
        }

        internal LedControlFixed(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            Parameter.RequiresNotNull(parameters, nameof(parameters));
            // Only interval is validated as an integer. The other values are copied as strings.
            ThrowIfNotInteger(parameters.Get("interval"));

            SetValue("led", parameters);
            SetValue("color", parameters);
            SetValue("duration", parameters);
            SetValue("interval", parameters);
        }
        /// <summary>
        /// Gets or sets the led, e.g. <i>statusled</i>.
        /// </summary>
        public string Led
        {
            get { return Parameters.Get("led"); }
            private set { Parameters.Set("led", value); }
        }

        /// <summary>
        /// Gets or sets the colors of the led. If more than one color is specified,
        /// the led will switch between them.
        /// </summary>
        public IEnumerable<LedColor> Colors
        {
            get { return ToLedColors(Parameters.Get("color")); }
            private set { Parameters.Set("color", ToString(value)); }
        }

        /// <summary>
        /// Gets or sets the duration of the led color.
        /// </summary>
        public LedDuration Duration
        {
            get { return LedDuration.ToDuration(Parameters.Get("duration")); }
            private set { Parameters.Set("duration", value.ToString()); }
        }

        /// <summary>
        /// Gets or sets the interval between color chagnes when more than one color is specified.
        /// </summary>
        public int Interval
        {
            // int.Parse throws if interval is missing or non-numeric.
            get { return int.Parse(Parameters.Get("interval"), CultureInfo.InvariantCulture); }
            private set { Parameters.Set("interval", value.ToString(CultureInfo.InvariantCulture)); }
        }

        public static string TemplateId => "com.telvonex.action.fixed.ledcontrol";

        public override string TemplateType => TemplateId;

        private static IEnumerable<LedColor> ToLedColors(string colors)
        {
            // Null colors throws here. Each comma-separated entry is trimmed, so "red, green"
            // yields Red and Green.
            return colors
                .Split(',')
                .Select(color => ToLedColor(color.Trim()));
        }

        private static LedColor ToLedColor(string color)
        {
            if (color == "amber") return LedColor.Amber;
            if (color == "green") return LedColor.Green;
            if (color == "red") return LedColor.Red;
            // Unrecognized names, including "none", become LedColor.None instead of throwing.
            return LedColor.None;
        }

        private static string ToString(IEnumerable<LedColor> colors)
        {
            return string.Join(
                   ",",
                   colors.Select<LedColor, string>(ToString));
        }

        private static string ToString(LedColor color)
        {
            switch (color)
            {
                case LedColor.Amber: return "amber";
                case LedColor.Green: return "green";
                case LedColor.Red: return "red";
                // None and any unlisted value serialize to "none", which ToLedColor maps back to
                // None.
                default: return "none";
            }
        }
    }
}
