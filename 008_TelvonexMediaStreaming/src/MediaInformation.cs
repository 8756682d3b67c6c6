namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// Groups information about the audio/video stream we are reading from the camera.
    /// </summary>
    public class MediaInformation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MediaInformation"/> class.
        /// </summary>
        /// <param name="video">Desribes what video data that comes with each frame.</param>
        /// <param name="audio">Desribes what audio data that comes with each frame.</param>
        /// <param name="applicationData">Desribes what application data that comes with each frame.</param>
        public MediaInformation(VideoInformation video, AudioInformation audio, ApplicationDataInformation applicationData)
        {
            // The values are stored as given; a null here is the only way to say a kind of data is
            // absent.
            this.Video = video;
            this.Audio = audio;
            this.ApplicationData = applicationData;
        }

        /// <summary>
        /// Gets a value describing what video data that comes with each frame. If no video data is available,
        /// null is returned.
        /// </summary>
        public VideoInformation Video { get; }

        /// <summary>
        /// Gets a value describing what audio data that comes with each frame. If no audio data is available,
        /// null is returned.
        /// </summary>
        public AudioInformation Audio { get; }

        /// <summary>
        /// Gets a value describing what application data that comes with each frame. If no application data is available,
        /// null is returned.
        /// </summary>
        public ApplicationDataInformation ApplicationData { get; }
    }
}
