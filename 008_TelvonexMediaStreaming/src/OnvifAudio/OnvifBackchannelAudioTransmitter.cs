/*
 * Sends audio frames to a device over an ONVIF backchannel as RTP. Start initializes a session
 * through the session provider and stores the negotiated channel, payload type, clock rate, format
 * and starting RTP counters. Write drops or sends each frame: it checks state under syncRoot,
 * requires the configured source sample frequency to equal the negotiated clock rate, and hands
 * the payload to the send delegate. Stop clears the state under the lock and then cleans up the
 * session. Start must come before Write; frames written before Start or after Stop are dropped
 * silently.
 */
using System;

using Telvonex.Core;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.OnvifAudio.Private;

namespace Telvonex.MediaStreaming.OnvifAudio {
    /// <summary>
    /// ONVIF backchannel audio transmitter.
    /// </summary>
    public class OnvifBackchannelAudioTransmitter : IOnvifBackchannelAudioTransmitter {
        readonly ILog log = Log.Create();
        readonly object syncRoot = new object();
        readonly OnvifBackchannelConnectionBehavior connectionBehavior;
        /// <summary>
        /// Copied from the connection behavior at construction and the only source for the sample
        /// frequency check, so when it is null every audio Write throws.
        /// </summary>
        readonly int? fallbackSourceSampleFrequencyHz;
        readonly IOnvifBackchannelSessionProvider sessionProvider;
        readonly OnvifBackchannelRtpSendDelegate rtpSend;

        /// <summary>
        /// Set together by ApplyNegotiation during Start; the sequence number and timestamp are
        /// passed by ref to the send delegate, so changes it makes carry over to the next frame.
        /// </summary>
        byte negotiatedRtpChannel;
        byte negotiatedPayloadType;
        int negotiatedClockRate;
        ushort sequenceNumber;
        uint rtpTimestamp;
        uint synchronizationSource;
        bool started;
        BackchannelAudioFormat negotiatedFormat;
        IBackchannelSession session;

        /// <summary>
        /// Initializes a new instance of the <see cref="OnvifBackchannelAudioTransmitter"/> class using the provided
        /// connection behavior.
        /// </summary>
        /// <param name="connectionBehavior">The connection behavior to use when establishing RTSP connections.</param>
        /// <param name="sessionProvider">The backchannel session provider.</param>
        /// <param name="rtpSend">The RTP send delegate.</param>
        internal OnvifBackchannelAudioTransmitter(
            OnvifBackchannelConnectionBehavior connectionBehavior,
            IOnvifBackchannelSessionProvider sessionProvider,
            OnvifBackchannelRtpSendDelegate rtpSend) {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(connectionBehavior);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(sessionProvider);
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(rtpSend);

            this.connectionBehavior = connectionBehavior;
            this.sessionProvider = sessionProvider;
            this.rtpSend = rtpSend;
            fallbackSourceSampleFrequencyHz = connectionBehavior.SourceSampleFrequencyHz;
        }

        /// <inheritdoc />
        public void Start() {
            // The lock is held through the blocking session initialization, so concurrent Write
            // calls wait until negotiation is applied; if initialization throws, started stays
            // false.
            lock (syncRoot) {
                if (started) {
                    throw new InvalidOperationException("Transmitter already started.");
                }

                log.Info("Starting ONVIF backchannel session for {0}", connectionBehavior.DescriptionUrl);
                var (initializedSession, negotiation) = sessionProvider.InitializeAsync(System.Threading.CancellationToken.None).GetAwaiter().GetResult();
                session = initializedSession;
                ApplyNegotiation(negotiation);
                started = true;
            }
        }

        /// <inheritdoc />
        public void Stop() {
            IBackchannelSession sessionToClean;
            lock (syncRoot) {
                if (!started) {
                    return;
                }

                // Clearing started and session under the lock makes concurrent Write calls drop
                // frames before cleanup begins.
                started = false;
                sessionToClean = session;
                session = null;
            }

            // Cleanup runs outside the lock, so other callers are not blocked while it waits on
            // the session.
            sessionToClean.CleanupAsync().GetAwaiter().GetResult();
            negotiatedFormat = null;
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem) {
            Telvonex.Core.Contracts.Parameter.RequiresNotNull(mediaItem);
            // False means the frame is dropped: not audio, before Start or after Stop, empty
            // payload, or a cancelled session token.
            if (!TryPrepareSend(mediaItem, out var currentSession, out var payload)) {
                return;
            }

            try {
                // The write timeout is fetched from the provider for each frame.
                rtpSend(
                    currentSession.Connector,
                    negotiatedRtpChannel,
                    negotiatedPayloadType,
                    negotiatedFormat,
                    payload,
                    sessionProvider.GetBackchannelWriteTimeout(),
                    ref sequenceNumber,
                    ref rtpTimestamp,
                    synchronizationSource,
                    currentSession.Token);
            } catch (ObjectDisposedException) {
                // Intentionally ignore
            } catch (OperationCanceledException) {
                // Cancellation during the send reaches the caller as a timeout media exception.
                throw new GeneralMediaException("A timeout occurred when transmitting ONVIF audio to device.");
            } catch (Telvonex.MediaStreaming.MediaExceptions.NetworkMediaException e) {
                throw new GeneralMediaException("Failed to transmit ONVIF audio to device.", e);
            }
        }

        /// <inheritdoc />
        public FilterInfo GetFilterInfo() {
            return new FilterInfo(
                "OnvifBackchannelAudioTransmitter",
                this.GetHashCode(),
                new System.Collections.Generic.Dictionary<string, string>
                {
                    { "DescriptionUrl", connectionBehavior.DescriptionUrl.ToString() }
                });
        }

        bool TryPrepareSend(MediaFrame mediaItem, out IBackchannelSession session, out byte[] payload) {
            session = null;
            payload = null;

            if (mediaItem.MajorFormat != MajorFormat.Audio) {
                return false;
            }

            lock (syncRoot) {
                if (!started) {
                    return false;
                }

                session = this.session;
            }

            payload = mediaItem.Data.ToByteArray();
            if (payload.Length == 0) {
                return false;
            }

            // Throws rather than drops on a mismatch, e.g. 16000 Hz configured against a
            // negotiated 8000 Hz clock rate.
            AssertInputSampleFrequency(negotiatedClockRate);

            // A session whose token is already cancelled drops the frame instead of sending it.
            return !session.Token.IsCancellationRequested;
        }

        void ApplyNegotiation(BackchannelNegotiation negotiation) {
            negotiatedRtpChannel = negotiation.RtpChannel;
            negotiatedPayloadType = negotiation.PayloadType;
            negotiatedClockRate = negotiation.ClockRate;
            negotiatedFormat = BackchannelAudioFormat.Create(negotiation.EncodingName);
            // Sequence number, timestamp and synchronization source each come from a separate
            // fresh Guid, giving the RTP stream random starting values for each session.
            sequenceNumber = BitConverter.ToUInt16(Guid.NewGuid().ToByteArray(), 0);
            rtpTimestamp = BitConverter.ToUInt32(Guid.NewGuid().ToByteArray(), 4);
            synchronizationSource = BitConverter.ToUInt32(Guid.NewGuid().ToByteArray(), 8);
        }

        /// <summary>
        /// Only the value from the connection behavior is consulted; null yields an exception.
        /// </summary>
        int ResolveInputSampleFrequency() {
            if (fallbackSourceSampleFrequencyHz.HasValue) {
                return fallbackSourceSampleFrequencyHz.Value;
            }

            throw new GeneralMediaException(
                "Missing source sample frequency for ONVIF backchannel transmit. " +
                "Provide media type metadata or caller-provided source sample frequency.");
        }

        void AssertInputSampleFrequency(int expectedClockRate) {
            var inputSampleFrequencyHz = ResolveInputSampleFrequency();
            if (inputSampleFrequencyHz == expectedClockRate) {
                return;
            }

            throw new GeneralMediaException(
                $"Unsupported source sample frequency for ONVIF backchannel transmit. Expected negotiated RTP clock rate {expectedClockRate}, received {inputSampleFrequencyHz}.");
        }
    }
}
