/*
 * Models an overlay-text action that stores the text and a list of channel numbers as strings in
 * the inherited Parameters. Channels are joined into one comma-separated string on write and split
 * and parsed back into a new list on every read, through the private ChannelsString property. The
 * internal constructor takes both keys from an existing collection through the base SetValue, and
 * SetOverlayFixed builds on both constructors.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;

    using Telvonex.Core.Contracts;

    public class SetOverlayUnlimited : Actions.Action
    {
        /// <summary>
        /// The same character is used for joining and for splitting, so the two stay in step.
        /// </summary>
        const char Seperator = ',';

        public SetOverlayUnlimited(string name, string text, IList<int> channels)
            : base(null, name)
        {
            this.Text = text;
            this.Channels = channels;
        }

        internal SetOverlayUnlimited(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            parameters.RequiresNotNull("parameters");
            this.SetValue("text", parameters);
            this.SetValue("channels", parameters);
        }

        public static string TemplateId
        {
            get
            {
                return "com.telvonex.action.unlimited.set_overlay";
            }
        }

        public override string TemplateType
        {
            get
            {
                return TemplateId;
            }
        }

        public string Text
        {
            get
            {
                return this.Parameters.Get("text");
            }

            private set
            {
                this.Parameters.Set("text", value);
            }
        }

        public IList<int> Channels
        {
            get
            {
                // Each read builds a new list: "1,3" becomes [1, 3], so changes to the returned
                // list are not stored back.
                return ChannelsString
                    .Split(Seperator)
                    .Select(int.Parse)
                    .ToList();
            }

            private set
            {
                // [1, 3] is stored as "1,3".
                ChannelsString = string.Join<int>(Seperator.ToString(CultureInfo.InvariantCulture), value);
            }
        }

        /// <summary>
        /// Holds the raw comma-separated text that Channels converts to and from.
        /// </summary>
        private string ChannelsString
        {
            get
            {
                return this.Parameters.Get("channels");
            }

            set
            {
                this.Parameters.Set("channels", value);
            }
        }
    }
}
