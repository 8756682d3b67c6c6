/*
 * Element and attribute names read from recording-group XML replies. They are matched by exact
 * text, so casing such as PreDuration here versus preduration in requests must be kept.
 */
namespace IxtaLin.Recordings.RecordingGroups.Private
{
    internal class RecordingGroupResponseConstants
    {
        public const string CreateSuccess = "CreateSuccess";

        public const string ListSuccess = "ListSuccess";

        public const string RecordingGroup = "RecordingGroup";

        public const string RecordingGroupId = "RecordingGroupId";

        public const string NiceName = "NiceName";

        public const string Description = "Description";

        public const string RetentionTime = "RetentionTime";

        public const string DiskId = "DiskId";

        public const string PreDuration = "PreDuration";

        public const string PostDuration = "PostDuration";

        public const string StreamOptions = "StreamOptions";
    }
}
