/*
 * Extends SetOverlayUnlimited with a duration: the base stores text and channels, and this class
 * adds a "duration" key to the same Parameters. Each constructor lets the base run first, so text
 * and channels are already stored when the duration is set or copied. Duration is parsed again
 * from text on every read.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using System.Globalization;

    using Telvonex.Core.Contracts;

    public class SetOverlayFixed : SetOverlayUnlimited
    {
        public SetOverlayFixed(string name, string text, System.Collections.Generic.IList<int> channels, int duration)
            : base(name, text, channels)
        {
            // Zero or a negative duration is refused, although the base has already stored text
            // and channels by this point.
            Parameter.Requires(
                duration > 0,
                "Duration has to be positive");

            this.Duration = duration;
        }

        internal SetOverlayFixed(string id, string name, NameValueCollection parameters)
            : base(id, name, parameters)
        {
            // The duration key is taken from the same collection the base constructor used.
            this.SetValue("duration", parameters);
        }

        public static string TemplateId
        {
            get
            {
                return "com.telvonex.action.fixed.set_overlay";
            }
        }

        public override string TemplateType
        {
            get
            {
                return TemplateId;
            }
        }

        public int Duration
        {
            get
            {
                // Reading and writing use the invariant culture, so 15 is stored as "15" and
                // parses back as 15.
                return Int32.Parse(this.Parameters.Get("duration"), CultureInfo.InvariantCulture);
            }

            private set
            {
                this.Parameters.Set("duration", value.ToString(CultureInfo.InvariantCulture));
            }
        }
    }
}
