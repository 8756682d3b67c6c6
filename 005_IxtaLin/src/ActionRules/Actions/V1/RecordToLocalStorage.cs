using System.Collections.Specialized;
using System.Globalization;
using Telvonex.Core.Contracts;

namespace IxtaLin.ActionRules.Actions.V1
{
    /// <summary>
    /// A recording action is a type of action that makes the device start or stop a video recording 
    /// and store it on the chosen type of storage, for example in local storage (sd-card).
    /// </summary>
    public class RecordToLocalStorage : Action
    {
        /// <summary>
        /// Creates an instance of <see cref="RecordToLocalStorage"/>.
        /// </summary>
        /// <param name="name">Name of the action.</param>
        /// <param name="streamOptions">Stream options e.g., resolution, frame rate.</param>
        /// <param name="preBuffer">The video before and after the event shall be recording (pre-buffer).</param>
        /// <param name="postBuffer">The video before and after the event shall be recording (post-buffer).</param>
        /// <param name="isRunningAsLongAsActive">Indicates that the tour show be running as long as the event that started it is ongoing up to the maximum duration.</param>
        /// <param name="storageId">Storage id of e.g. a Network Attached Shared Storage (NAS).</param>
        public RecordToLocalStorage(string name, string streamOptions, int preBuffer, int postBuffer, bool isRunningAsLongAsActive, string storageId) : base(id: null, name: name)
        {
            Parameter.RequiresNotNullOrWhiteSpace(streamOptions, nameof (streamOptions));
            // Zero passes despite the message. The total limit on the two buffers is not checked
            // here.
            Parameter.Requires(preBuffer >= 0, "preBuffer must be positive");
            Parameter.Requires(postBuffer >= 0, "postBuffer must be positive");
            Parameter.RequiresNotNullOrWhiteSpace(storageId, nameof (storageId));

            StreamOptions = streamOptions;
            PreBuffer     = preBuffer;
            PostBuffer    = postBuffer;
            IsRunningAsLongAsActive = isRunningAsLongAsActive;
            StorageId     = storageId;
        }

        internal RecordToLocalStorage(string id, string name, NameValueCollection parameters) : base(id, name)
        {
            Parameter.RequiresNotNull<NameValueCollection>(parameters, nameof (parameters));
            // Both buffers are parsed with int.Parse, so they are checked here to fail when
            // loaded, not on first read.
            ThrowIfNotInteger(parameters.Get("pre_duration"));
            ThrowIfNotInteger(parameters.Get("post_duration"));

            SetValue("stream_options", parameters);
            SetValue("pre_duration", parameters);
            SetValue("post_duration", parameters);
            // The flag is copied raw; anything other than "1" reads back as false.
            SetValue("as_long_as_active", parameters);
            SetValue("storage_id", parameters);
        }

        /// <summary>
        /// Gets the stream options when recording e.g., video resolution and frame rate.
        /// </summary>
        public string StreamOptions
        {
            get => Parameters.Get("stream_options");
            private set => Parameters.Set("stream_options", value);
        }

        /// <summary>
        /// Gets seconds of the video before the occurrence of an event that shall be saved.
        /// </summary>
        /// <para>Note a maximum of 10 minutes can be configured in total for 
        /// pre-buffer and post-buffer together.</para>
        public int PreBuffer
        {
            get => int.Parse(Parameters.Get("pre_duration"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("pre_duration", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets seconds of the video after the occurrence of an event that shall be saved.
        /// </summary>
        /// <para>Note a maximum of 10 minutes can be configured in total for 
        /// pre-buffer and post-buffer together.</para>
        public int PostBuffer
        {
            get => int.Parse(Parameters.Get("post_duration"), CultureInfo.InvariantCulture);
            private set => Parameters.Set("post_duration", value.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Gets a boolean specifying if the tour shall be running as long as the event that 
        /// started it is ongoing up to the maximum duration.
        /// </summary>
        public bool IsRunningAsLongAsActive
        {
            // Only the exact string "1" counts as true.
            get => Parameters.Get("as_long_as_active") == "1";
            private set { if (value) Parameters.Set("as_long_as_active", "1"); else Parameters.Set("as_long_as_active", "0"); }
        }

        /// <summary>
        /// Gets the storageId of e.g. a Network Attached Shared Storage (NAS).
        /// </summary>
        public string StorageId
        {
            get => Parameters.Get("storage_id");
            private set => Parameters.Set("storage_id", value);
        }

        /// <summary>
        /// Gets the template id of the action.
        /// </summary>
        public static string TemplateId => "com.telvonex.action.recording.local_storage";

        /// <inheritdoc />
        public override string TemplateType => TemplateId;
    }
}
