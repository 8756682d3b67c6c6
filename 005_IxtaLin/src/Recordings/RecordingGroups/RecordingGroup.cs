/*
 * A recording group as read back from a list reply by
 * RecordingGroupResponseParser.ParseRecordingGroup. That parser always supplies an Id that is not
 * blank. DiskId and Id have no setters and are fixed at construction, while the descriptive and
 * timing values can be changed afterward.
 */
namespace IxtaLin.Recordings.RecordingGroups
{
    public class RecordingGroup
    {
        public RecordingGroup(
            string id,
            string diskId,
            string? description,
            string? niceName,
            int? preduration,
            int? postduration,
            int? retentionTime,
            string? streamOptions = null)
        {
            Id = id;
            DiskId = diskId;
            Description = description;
            NiceName = niceName;
            Preduration = preduration;
            Postduration = postduration;
            RetentionTime = retentionTime;
            StreamOptions = streamOptions;
        }

        public string DiskId { get; }

        public string? Description { get; set; }

        public string Id { get; }

        public string? NiceName { get; set; }

        public int? Preduration { get; set; }

        public int? Postduration { get; set; }

        public int? RetentionTime { get; set; }

        public string? StreamOptions { get; set; }
    }
}
