using System.Collections.Generic;
using IxtaLin.Recordings.RecordingGroups.Private;

namespace IxtaLin.Recordings.RecordingGroups
{
    /// <summary>
    /// Container for the response of a recording group list request
    /// </summary>
    public class RecordingGroupListResponse
    {
        /// <summary>
        /// Constructs a new list response
        /// </summary>
        /// <param name="result">Result of the request</param>
        /// <param name="recordingGroups">The list of recording groups</param>
        public RecordingGroupListResponse(RecordingGroupResult result, List<RecordingGroup> recordingGroups)
        {
            // The list is kept by reference rather than copied, so later changes by the caller
            // show through RecordingGroups. Null is accepted and stored as is, so a failed result
            // may come with no list at all.
            Result = result;
            RecordingGroups = recordingGroups;
        }

        /// <summary>
        /// The result of the recording group request.
        /// </summary>
        public RecordingGroupResult Result { get; }

        /// <summary>
        /// List of the available recording groups.
        /// </summary>
        public List<RecordingGroup> RecordingGroups { get; }
    }
}
