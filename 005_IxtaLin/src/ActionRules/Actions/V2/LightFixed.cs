/*
 * Models a light action with six settings: source, level, fade in, fade out, frequency and
 * duration. They are stored as strings in the inherited Parameters under the keys source, level,
 * fade_in, fade_out, frequency and duration. The typed constructor writes them through private
 * setters. The other constructor passes each key with an incoming NameValueCollection to the base
 * SetValue. Getters parse on every read: integers with the invariant culture, and booleans as true
 * for anything except "0". The class differs from LightUnlimited only in the identifier that
 * TemplateId returns.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;

    public class LightFixed : Actions.Action
    {
        [SuppressMessage(
            "Microsoft.Naming",
            "CA1702:CompoundWordsShouldBeCasedCorrectly",
            MessageId = "fadeOut",
            Justification = "This is not a compound word.")]
        public LightFixed(string name, int source, int level, bool fadeIn, bool fadeOut, int frequency, int duration)
            : base(null, name)
        {
            // No range checks are applied here, so any int or bool is stored as given.
            this.Source = source;
            this.Level = level;
            this.FadeIn = fadeIn;
            this.FadeOut = fadeOut;
            this.Frequency = frequency;
            this.Duration = duration;
        }

        /// <summary>
        /// This constructor parses nothing itself; a malformed number only fails later, in the
        /// matching getter's Int32.Parse.
        /// </summary>
        public LightFixed(string id, string name, NameValueCollection parameters)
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
                // With the key absent, Get returns null and Int32.Parse throws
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
                // "1" reads as true and "0" as false; an absent key gives null, which is not "0"
                // and therefore reads as true.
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
                return "com.telvonex.action.fixed.light";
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
        /// The default Integer style allows a leading sign and surrounding white space, so " -2 "
        /// parses to -2, while "1,000" throws FormatException.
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
            // Booleans are written as "1" or "0", the pair ToBool reads back.
            return value ? "1" : "0";
        }

        private static bool ToBool(string value)
        {
            // Only the exact text "0" is false; "false", "no", an empty string and null all read
            // as true.
            return String.Equals("0", value, StringComparison.OrdinalIgnoreCase) == false;
        }
    }
}
