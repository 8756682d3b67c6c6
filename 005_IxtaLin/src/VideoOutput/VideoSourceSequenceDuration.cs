/*
 * Pairs a source id with a duration; RequestBuilder joins lists of these into parallel id and
 * duration values.
 */
namespace IxtaLin.VideoOutput
{
    public class VideoSourceSequenceDuration
    {
        public VideoSourceSequenceDuration(uint id, uint duration)
        {
            Id = id;
            Duration = duration;
        }

        public uint Id { get; }

        public uint Duration { get; }
    }
}
