/*
 * Carries the values for a recording group: description, display name, nullable pre- and
 * post-durations, retention time and stream options. The constructor sets every property, and only
 * Id stays fixed afterwards.
 */
namespace IxtaLin.Recordings.RecordingGroups
{
    public class RecordingGroupRequest
    {
        public RecordingGroupRequest(
            string description,
            string niceName,
            int? preduration,
            int? postduration,
            int? retentionTime,
            string streamOptions = null,
            string id = null)
        {
            Id = id;
            Description = description;
            NiceName    = niceName;
            Preduration = preduration;
            Postduration = postduration;
            RetentionTime = retentionTime;
            StreamOptions = streamOptions;
        }
        public string Description { get; set; }
        /// <summary>
        /// Getter-only, so Id keeps whatever the constructor received, which is null when the id
        /// argument is left out.
        /// </summary>
        public string Id { get; }
        public string NiceName { get; set; }
        public int? Preduration { get; set; }
        public int? Postduration { get; set; }
        public int? RetentionTime { get; set; }
        public string StreamOptions { get; set; }
    }
}
