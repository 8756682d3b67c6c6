using System.Collections.Specialized;
using Telvonex.Core.Contracts;

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// A played audio clip action plays a predefined audio clip on the device speaker or line out connector.
    /// </summary>
    /// <para>Audio clips available can be added to the library (uploaded), deleted or listed.</para>
    public class PlayAudioClip : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="PlayAudioClip"/>.
        /// </summary>
        /// <param name="name">Name of the action.</param>
        /// <param name="location">FTP GET or http GET URL for the location of the audio file.</param>
        public PlayAudioClip(string name, string location) : base(id: null, name: name)
        {
            // The location is stored as given; it is not checked to be a valid URL.
            Parameter.RequiresNotNullOrWhiteSpace(location, nameof (location));

            Location = location;
        }

        internal PlayAudioClip(string id, string name, NameValueCollection parameters) : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));

            // Only "location" is copied from the parameters.
            SetValue("location", parameters);
        }

        /// <summary>
        /// Gets the location of the predefined audio clip.
        /// </summary>
        public string Location
        {
            get => Parameters.Get("location");
            private set => Parameters.Set("location", value);
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.play.audioclip";

        /// <inheritdoc />
        public override string TemplateType => PlayAudioClip.TemplateId;
    }
}
