/*
 * Builds the query string that selects the audio device and output for a transmission, always
 * asking for live transmit mode.
 */
namespace Telvonex.MediaStreaming.BranenorAudio.Http
{
    #region --- Usings ---

    using Telvonex.MediaStreaming.BranenorAudio.Http.Private;

    #endregion

    public class TransmitAudioParameters
    {
        #region --- Constants ---

        const string AudioDeviceIdKey = "audiodeviceid";
        const string AudioOutputIdKey = "audiooutputid";
        #endregion

        #region --- Properties ---


        #endregion

        public TransmitAudioParameters(string audioDeviceId, string audioOutputId)
        {
            AudioDeviceIdValue = audioDeviceId;
            AudioOutputIdValue = audioOutputId;
        }

        public string AudioDeviceIdValue { get; }
        public string AudioOutputIdValue { get; }

        /// <summary>
        /// Values are inserted as given. For device "1" and output "2" the result is
        /// audiodeviceid=1&amp;audiooutputid=2&amp;audiotransmitmode=live.
        /// </summary>
        public string GetTransmitParamsQueryString()
        {
            return $"{AudioDeviceIdKey}={AudioDeviceIdValue}" +
                    $"&{AudioOutputIdKey}={AudioOutputIdValue}" +
                    $"&{BranenorAudioQueryParameters.AudioTransmitModeQuery}";
        }


        #region --- Methods ---
        #endregion
    }
}
