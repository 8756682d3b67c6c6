/*
 * Chooses the profile of the enabled H.264 recorder with the highest recording quality, and
 * otherwise falls back to the manual recorder's profile.
 */
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.Logic.Private
{
    internal static class RecordingProfileHelper
    {
        private const string H264VideoCodec = "H.264";

        /// <summary>
        /// Gets the highest recording profile among enabled recorders; falls back to manual recorder profile.
        /// </summary>
        internal static AivRecordingProfile GetHighestUsedRecordingProfile(AivRecordingSettings recordingSettings)
        {
            // OrderBy is stable, so ties keep the order Continuous, Motion, Manual, and FindLast
            // then prefers Manual.
            var orderedRecorders = new[]
            {
                recordingSettings.Continuous,
                recordingSettings.Motion,
                recordingSettings.Manual
            }.OrderBy(recorder => recorder.Profile?.RecordingQuality).ToList();

            var recorderWithHighestRecordingProfile = orderedRecorders.FindLast(HasValidRecordingProfile);

            // The fallback is used even when Manual is disabled or not H.264, and it can be null.
            return recorderWithHighestRecordingProfile?.Profile ?? recordingSettings.Manual.Profile;
        }

        private static bool HasValidRecordingProfile(AivRecorder recorder)
        {
            return recorder.Enabled && recorder.Profile?.VideoCodec == H264VideoCodec;
        }
    }
}
