/*
 * Holds the query parameter that asks for live audio transmit mode, as a name, a value and the
 * combined pair.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private
{
    #region --- Using ---

    #endregion

    internal class BranenorAudioQueryParameters
    {
        #region --- Constants ---

        public const string AudioTransmitModeParameter = "audiotransmitmode";
        public const string AudioTransmitModeLiveValue = "live";
        /// <summary>
        /// Composed at compile time into "audiotransmitmode=live"; TransmitAudioParameters appends
        /// it as the last query pair.
        /// </summary>
        public const string AudioTransmitModeQuery = AudioTransmitModeParameter + "=" + AudioTransmitModeLiveValue;

        #endregion

        #region --- Constructors and Destructors ---

        #endregion
    }
}
