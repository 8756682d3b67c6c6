namespace IxtaLin.Recordings.RecordingGroups.Private
{
    /// <summary>
    /// Constants for recording group creation.
    /// </summary>
    internal class ResponseXmlConstants
    {
        /// <summary>
        /// Response containing a success for creating a recording group.
        /// </summary>
        public const string CreateSuccess = "CreateSuccess";

        /// <summary>
        /// Response containing a success of a general nature
        /// </summary>
        public const string GeneralSuccess = "GeneralSuccess";

        /// <summary>
        /// Response containing a list of recordings groups
        /// </summary>
        public const string ListSuccess = "ListSuccess";

        /// <summary>
        /// Element defining a recording group
        /// </summary>
        public const string RecordingGroup = "RecordingGroup";

        /// <summary>
        /// Element of recording group containing the id
        /// </summary>
        public const string RecordingGroupId = "RecordingGroupId";

        /// <summary>
        /// Element of recording group containing the nice name
        /// </summary>
        public const string NiceName = "NiceName";

        /// <summary>
        /// Element of recording group containing the description
        /// </summary>
        public const string Description = "Description";

        /// <summary>
        /// Element of recording group containing the retention time
        /// </summary>
        public const string RetentionTime = "RetentionTime";

        /// <summary>
        /// Element of recording group containing the disk id
        /// </summary>
        public const string DiskId = "DiskId";

        /// <summary>
        /// Element of recording group containing the pre-duration of the recording
        /// </summary>
        public const string Preduration = "PreDuration";

        /// <summary>
        /// Element of recording group containing the post-duration of the recording
        /// </summary>
        public const string Postduration = "PostDuration";

        /// <summary>
        /// Element of recording group containing the stream options
        /// </summary>
        public const string StreamOptions = "StreamOptions";

        /// <summary>
        /// General error occurred
        /// </summary>
        public const string ErrorElement = "GeneralError";

        /// <summary>
        /// Element of a general error containing an error code
        /// </summary>
        public const string ErrorCodeElement = "ErrorCode";

        /// <summary>
        /// Element of a general error containing an description.
        /// </summary>
        public const string ErrorDescriptionElement = "Description";

        /// <summary>
        /// The success code of the request.
        /// </summary>
        public const int SuccessCode = 0;

        /// <summary>
        /// Code for an unknown error.
        /// </summary>
        public const int UnknownErrorCode = -1;
    }
}
