/*
 * Models the unlimited light action and stores source, level, fade_in, fade_out, frequency and
 * duration as strings in the inherited Parameters. The typed constructor converts values through
 * private setters. The collection-based constructor hands each key to the base SetValue without
 * checks of its own. Every getter converts the stored text back on each access, so Parameters
 * remains the single source of truth. The only difference from LightFixed is the identifier that
 * TemplateId returns.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    public class LightUnlimited : Actions.Action
    {
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "fadeOut",
            Justification = "This is not a compound word.")]
        public LightUnlimited(string name, int source, int level, bool fadeIn, bool fadeOut, int frequency, int duration)
            : base(null, name)
        {
            // Values are taken as they are; nothing limits level, frequency or duration to any
            // range.
            this.Source = source;
            this.Level = level;
            this.FadeIn = fadeIn;
            this.FadeOut = fadeOut;
            this.Frequency = frequency;
            this.Duration = duration;
        }

        /// <summary>
        /// Any bad numeric text passed in here goes unnoticed until a getter parses it.
        /// </summary>
        public LightUnlimited(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            this.SetValue("source", parameters);
            this.SetValue("level", parameters);
            this.SetValue("fade_in", parameters);
            this.SetValue("fade_out", parameters);
            this.SetValue("frequency", parameters);
            this.SetValue("duration", parameters);
        }

        public int Source
        {
            get
            {
                // Parsed on each access; an absent key makes Int32.Parse throw
                // ArgumentNullException.
                return ToInt(this.Parameters.Get("source"));
            }

            private set
            {
                this.Parameters.Set("source", ToString(value));
            }
        }

        public int Level
        {
            get
            {
                return ToInt(this.Parameters.Get("level"));
            }

            private set
            {
                this.Parameters.Set("level", ToString(value));
            }
        }

        public bool FadeIn
        {
            get
            {
                // A stored "0" reads as false, and every other value, including a missing one,
                // reads as true.
                return ToBool(this.Parameters.Get("fade_in"));
            }

            private set
            {
                this.Parameters.Set("fade_in", ToString(value));
            }
        }

        [SuppressMessage(
            "Microsoft.Naming",
            "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "FadeOut",
            Justification = "This is not a compound word.")]
        public bool FadeOut
        {
            get
            {
                return ToBool(this.Parameters.Get("fade_out"));
            }

            private set
            {
                this.Parameters.Set("fade_out", ToString(value));
            }
        }

        public int Frequency
        {
            get
            {
                return ToInt(this.Parameters.Get("frequency"));
            }

            private set
            {
                this.Parameters.Set("frequency", ToString(value));
            }
        }

        public int Duration
        {
            get
            {
                return ToInt(this.Parameters.Get("duration"));
            }

            private set
            {
                this.Parameters.Set("duration", ToString(value));
            }
        }

        public static string TemplateId
        {
            get
            {
                return "com.telvonex.action.unlimited.light";
            }
        }

        public override string TemplateType
        {
            get
            {
                return TemplateId;
            }
        }

        /// <summary>
        /// Uses the invariant culture so the digits written by ToString(int) parse back unchanged.
        /// </summary>
        private static int ToInt(string value)
        {
            return Int32.Parse(value, CultureInfo.InvariantCulture);
        }

        private static string ToString(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        private static string ToString(bool value)
        {
            // Writes the "1"/"0" pair that ToBool expects.
            return value ? "1" : "0";
        }

        private static bool ToBool(string value)
        {
            // False only for the literal "0"; for example, "false" yields true.
            return String.Equals("0", value, StringComparison.OrdinalIgnoreCase) == false;
        }
    }
}
