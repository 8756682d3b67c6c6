/*
 * Describes a change to an existing group, which Id identifies. Each property left null is not
 * sent, and an empty string is sent as an empty value.
 */
namespace IxtaLin.Recordings.RecordingGroups
{
    public class UpdateRecordingGroupRequest
    {
        public UpdateRecordingGroupRequest(
            string id,
            string? description,
            string? niceName,
            int? preduration,
            int? postduration,
            int? retentionTime,
            string? streamOptions)
        {
            // Id is the only field the update request always sends.
            Id = id;
            Description = description;
            NiceName = niceName;
            Preduration = preduration;
            Postduration = postduration;
            RetentionTime = retentionTime;
            StreamOptions = streamOptions;
        }

        public string? Description { get; set; }

        public string Id { get; }

        public string? NiceName { get; set; }

        public int? Preduration { get; set; }

        public int? Postduration { get; set; }

        public int? RetentionTime { get; set; }

        public string? StreamOptions { get; set; }
    }
}
