/*
 * Models an LED-control action that keeps its settings as strings in the inherited Parameters
 * collection instead of in its own fields. The public constructor validates typed arguments and
 * writes them through private setters, which turn them into text. The internal constructor takes
 * an already keyed NameValueCollection and passes the led, color, duration and interval keys to
 * the base SetValue. Getters parse the stored text again on every read, so colors are held as a
 * comma-separated list of lowercase names and the interval as an invariant-culture integer.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.Core.Contracts;

    public class LedControlUnlimited : Actions.Action
    {
        public LedControlUnlimited(string name, string led, IEnumerable<LedColor> colors, int interval)
            : base(null, name)
        {
            // The public path rejects a blank LED name, a null or empty color sequence and an
            // interval of zero or less before anything is stored.
            led.RequiresNotNullOrWhiteSpace("led");
            colors.RequiresNotNull("colors");
            Parameter.Requires(colors.Any(), "colors must not be empty");
            Parameter.Requires(interval > 0, "interval must be positive");

            this.Led = led;
            this.Colors = colors;
            this.Interval = interval;
        }

        internal LedControlUnlimited(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            parameters.RequiresNotNull("parameters");
            // Only "interval" goes through ThrowIfNotInteger before the keys are handed over; the
            // Interval getter later parses that same key.
            ThrowIfNotInteger(parameters.Get("interval"));

            this.SetValue("led", parameters);
            this.SetValue("color", parameters);
            this.SetValue("duration", parameters);
            this.SetValue("interval", parameters);
        }

        public string Led
        {
            get
            {
                return this.Parameters.Get("led");
            }

            private set
            {
                this.Parameters.Set("led", value);
            }
        }

        public IEnumerable<LedColor> Colors
        {
            get
            {
                // The text is split and mapped on each read, and the result is a lazy sequence, so
                // enumerating it twice runs the mapping twice.
                return ToLedColors(this.Parameters.Get("color"));
            }

            private set
            {
                this.Parameters.Set("color", ToString(value));
            }
        }

        public int Interval
        {
            get
            {
                // Reading and writing both use the invariant culture, so a value written by the
                // setter reads back as the same integer.
                return Int32.Parse(this.Parameters.Get("interval"), System.Globalization.CultureInfo.InvariantCulture);
            }

            private set
            {
                this.Parameters.Set("interval", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        public static string TemplateId
        {
            get
            {
                return "com.telvonex.action.unlimited.ledcontrol";
            }
        }

        public override string TemplateType
        {
            get
            {
                return TemplateId;
            }
        }

        private static IEnumerable<LedColor> ToLedColors(string colors)
        {
            // Each piece is trimmed before matching: "amber, red" splits into "amber" and " red"
            // and yields Amber, Red.
            return colors.Split(',').Select(color => ToLedColor(color.Trim()));
        }

        /// <summary>
        /// Matching is exact and case-sensitive, so "Red", "none" or any other word maps to None.
        /// </summary>
        private static LedColor ToLedColor(string color)
        {
            if (color == "amber")
            {
                return ActionRules.Actions.V2.LedColor.Amber;
            }

            if (color == "green")
            {
                return ActionRules.Actions.V2.LedColor.Green;
            }

            if (color == "red")
            {
                return ActionRules.Actions.V2.LedColor.Red;
            }

            return ActionRules.Actions.V2.LedColor.None;
        }

        private static string ToString(IEnumerable<LedColor> colors)
        {
            // Writes the names joined with commas, so [Green, Amber] becomes "green,amber", which
            // ToLedColors turns back into the same colors.
            return string.Join(",", colors.Select<LedColor, string>(ToString));
        }

        private static string ToString(LedColor color)
        {
            // Any value outside the three named colors, None included, is written as "none", and
            // ToLedColor reads that back as None.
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
