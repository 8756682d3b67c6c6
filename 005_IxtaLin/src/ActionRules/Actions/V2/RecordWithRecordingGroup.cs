/*
 * Models a recording action tied to a recording group, whose id is kept under "recording_group_id"
 * in the inherited Parameters. The public constructor rejects a blank id, and the internal one
 * takes the key from an existing collection.
 */
namespace IxtaLin.ActionRules.Actions.V2
{
    using System.Collections.Specialized;
    using Telvonex.Core.Contracts;

    public class RecordWithRecordingGroup : Action
    {
        public RecordWithRecordingGroup(string name, string recordingGroupId) : base(null, name)
        {
            recordingGroupId.RequiresNotNullOrWhiteSpace();
            this.RecordingGroupId = recordingGroupId;
        }

        internal RecordWithRecordingGroup(string id, string name, NameValueCollection parameters) : base(id, name)
        {
            parameters.RequiresNotNull("parameters");
            this.SetValue("recording_group_id", parameters);
        }

        public string RecordingGroupId
        {
            get { return this.Parameters.Get("recording_group_id"); }
            // The setter is public, so the id can be replaced after construction; only the public
            // constructor checks for blank values.
            set { this.Parameters.Set("recording_group_id", value); }
        }

        public static string TemplateId
        {
            get { return "com.telvonex.action.unlimited.recording_group.storage"; }
        }

        public override string TemplateType
        {
            get { return TemplateId; }
        }
    }
}
