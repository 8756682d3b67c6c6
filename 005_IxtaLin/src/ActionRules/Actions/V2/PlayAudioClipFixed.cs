/*
 * Models an action that plays an audio clip, identified by a location string stored unchanged
 * under the "location" key in the inherited Parameters. The public constructor rejects a blank
 * location, and the internal constructor takes the key from an existing collection through the
 * base SetValue.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System;
    using System.Collections.Specialized;
    using Telvonex.Core.Contracts;

    public class PlayAudioClipFixed : Actions.Action
    {
        public PlayAudioClipFixed(string name, string location)
            : base(null, name)
        {
            // A null, empty or whitespace-only location is refused before it is stored.
            location.RequiresNotNullOrWhiteSpace("location");
            this.Location = location;
        }

        internal PlayAudioClipFixed(string id, string name, NameValueCollection parameters)
            : base(id, name)
        {
            // The incoming collection must not be null; the location inside it is not checked
            // here.
            parameters.RequiresNotNull("parameters");
            this.SetValue("location", parameters);
        }

        public string Location
        {
            get
            {
                return this.Parameters.Get("location");
            }

            private set
            {
                this.Parameters.Set("location", value);
            }
        }

        public static string TemplateId
        {
            get
            {
                return "com.telvonex.action.fixed.play.audioclip";
            }
        }

        public override string TemplateType
        {
            get
            {
                return TemplateId;
            }
        }
    }
}
