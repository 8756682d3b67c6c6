using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.OnvifAudio.Private;

namespace Telvonex.MediaStreaming.OnvifAudio {
    /// <summary>
    /// ONVIF backchannel audio transmitter provider.
    /// </summary>
    internal class OnvifBackchannelAudioTransmitterProvider : IOnvifBackchannelAudioTransmitterProvider {
        readonly ILog log = Log.Create();

        /// <summary>
        /// Creates a new ONVIF backchannel audio transmitter.
        /// </summary>
        /// <param name="connectionBehavior">Connection behavior used to initialize the RTSP session.</param>
        /// <returns>A configured <see cref="IOnvifBackchannelAudioTransmitter"/> instance.</returns>
        public IOnvifBackchannelAudioTransmitter Create(OnvifBackchannelConnectionBehavior connectionBehavior) {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(connectionBehavior);

            return new OnvifBackchannelAudioTransmitter(
                connectionBehavior,
                CreateSessionProvider(connectionBehavior),
                OnvifBackchannelRtpSender.Send);
        }

        /// <summary>
        /// Creates a backchannel session provider for the provided connection behavior.
        /// </summary>
        /// <param name="connectionBehavior">Connection behavior used to initialize the RTSP session.</param>
        /// <returns>A configured <see cref="IOnvifBackchannelSessionProvider"/> instance.</returns>
        public IOnvifBackchannelSessionProvider CreateSessionProvider(OnvifBackchannelConnectionBehavior connectionBehavior) {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(connectionBehavior);

            // The session factory and the negotiation service share this provider's log instance.
            return new OnvifBackchannelSessionProvider(
                connectionBehavior,
                new BackchannelSessionFactory(connectionBehavior, log),
                new OnvifBackchannelNegotiationService(log),
                log);
        }
    }
}
