/*
 * Carries the settings for a new recording group into
 * RecordingGroupRequestBuilder.GetCreateCgiParameters. There each blank string and each null
 * number is left out of the query.
 */
namespace IxtaLin.Recordings.RecordingGroups
{
    public class CreateRecordingGroupRequest
    {
        public CreateRecordingGroupRequest(
            string description,
            string niceName,
            int? preduration,
            int? postduration,
            int? retentionTime,
            string? streamOptions = null,
            string? id = null)
        {
            // Id can only be set here. When it is null or whitespace, no recordinggroupid
            // parameter is sent.
            Id = id;
            Description = description;
            NiceName = niceName;
            Preduration = preduration;
            Postduration = postduration;
            RetentionTime = retentionTime;
            StreamOptions = streamOptions;
        }

        public string? Description { get; set; }

        public string? Id { get; }

        public string? NiceName { get; set; }

        public int? Preduration { get; set; }

        public int? Postduration { get; set; }

        public int? RetentionTime { get; set; }

        public string? StreamOptions { get; set; }
    }
}
