using IxtaLin.Recordings.RecordingGroups.Private;

namespace IxtaLin.Recordings.RecordingGroups
{
    /// <summary>
    /// Container for the response of a recording group request.
    /// </summary>
    public class RecordingGroupResponse
    {
        /// <summary>
        /// Contructs a new response object
        /// </summary>
        /// <param name="result">The result of the request.</param>
        /// <param name="recordingGroupId">The id of the newly created recording group, if successful.</param>
        public RecordingGroupResponse(RecordingGroupResult result, string recordingGroupId)
        {
            // The result and id are stored exactly as given, with no check that they agree. A null
            // or empty id is accepted, so callers should read Result before relying on
            // RecordingGroupId.
            Result = result;
            RecordingGroupId = recordingGroupId;
        }

        /// <summary>
        /// The result of the request.
        /// </summary>
        public RecordingGroupResult Result { get; }


        /// <summary>
        /// The id of the newly created recording group, if successful.
        /// </summary>
        public string RecordingGroupId { get; }
    }
}
