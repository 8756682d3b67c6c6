/*
 * Opens an ONVIF backchannel session and checks what was negotiated. The first attempt sends the
 * RTSP Require header. If that fails with a contact or network error, a warning is logged and a
 * second attempt runs without the header. Each attempt creates a fresh session, waits for it to be
 * established, reads the negotiation and rejects any format other than PCMU/8000. On any exception
 * the session is cleaned up before the error is rethrown, so callers only ever receive a working
 * session.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.MediaExceptions;
using Telvonex.MediaStreaming.OnvifAudio.Private;
namespace Telvonex.MediaStreaming.OnvifAudio;
sealed class OnvifBackchannelSessionProvider : IOnvifBackchannelSessionProvider
{
    private readonly OnvifBackchannelConnectionBehavior connectionBehavior;
    private readonly IBackchannelSessionFactory sessionFactory;
    private readonly IOnvifBackchannelNegotiationService negotiationService;
    private readonly ILog log;
    internal OnvifBackchannelSessionProvider(OnvifBackchannelConnectionBehavior connectionBehavior, IBackchannelSessionFactory sessionFactory, IOnvifBackchannelNegotiationService negotiationService, ILog log)
    {
        Parameter.RequiresNotNull(connectionBehavior);
        Parameter.RequiresNotNull(sessionFactory);
        Parameter.RequiresNotNull(negotiationService);
        Parameter.RequiresNotNull(log);
        this.connectionBehavior = connectionBehavior;
        this.sessionFactory = sessionFactory;
        this.negotiationService = negotiationService;
        this.log = log;
    }
    public async Task<(IBackchannelSession Session, BackchannelNegotiation Negotiation)> InitializeAsync(CancellationToken ct)
    {
        try
        {
            // Other exception types, including unsupported-format errors, leave here without a
            // retry.
            return await InitializeAttemptAsync(enableOnvifBackchannelRequireHeader: true, ct);
        }
        catch (MediaException ex) when (ShouldRetryWithoutRequireHeader(ex))
        {
            log.Warn("ONVIF backchannel initialization failed when using RTSP Require header. Retrying without Require header. descriptionUrl={0}, error={1}", connectionBehavior.DescriptionUrl, ex.Message);
        }
        // The retry is a full new attempt, and any error it raises reaches the caller.
        return await InitializeAttemptAsync(enableOnvifBackchannelRequireHeader: false, ct);
    }
    public TimeSpan GetBackchannelWriteTimeout()
    {
        // Caps the write timeout at one second. For example, a keep-connection timeout of 500 ms
        // gives 500 ms, and one of 5 s gives 1 s.
        TimeSpan timeSpan = TimeSpan.FromSeconds(1.0);
        return (connectionBehavior.KeepConnectionTimeout < timeSpan) ? connectionBehavior.KeepConnectionTimeout : timeSpan;
    }
    private static bool ShouldRetryWithoutRequireHeader(MediaException exception)
    {
        // Only contact and network failures are taken as a possible sign that the device rejects
        // the Require header.
        return exception is ContactMediaException || exception is NetworkMediaException;
    }
    private async Task<(IBackchannelSession, BackchannelNegotiation)> InitializeAttemptAsync(bool enableOnvifBackchannelRequireHeader, CancellationToken ct)
    {
        IBackchannelSession session = sessionFactory.CreateBackchannelSession(enableOnvifBackchannelRequireHeader, ct);
        try
        {
            await session.EstablishSessionAsync(connectionBehavior.ConnectTimeout);
            BackchannelNegotiation backchannelNegotiation = negotiationService.GetBackchannelNegotiation(session.RtspClientSession);
            // Catching an unsupported negotiation here means the session is cleaned up by the
            // catch block below.
            if (!OnvifBackchannelNegotiationService.IsSupportedNegotiation(backchannelNegotiation))
            {
                throw new GeneralMediaException($"Unsupported ONVIF backchannel format. Expected {"PCMU"}/{8000}, negotiated encoding {backchannelNegotiation.EncodingName ?? "<unknown>"}, payload type {backchannelNegotiation.PayloadType}, clock rate {backchannelNegotiation.AdvertisedClockRate}.");
            }
            // A clock-rate mismatch is not an error; transmit uses the effective ClockRate and
            // only a warning is logged.
            WarnOnClockRateMismatch(backchannelNegotiation);
            return (session, backchannelNegotiation);
        }
        catch (Exception ex)
        {
            // Every exception type leads to cleanup, but only media exceptions are logged here
            // with the session state.
            if (ex is MediaException ex2)
            {
                log.Warn("ONVIF backchannel session failed before Playing state. requireHeaderEnabled={0}, connectTimeout={1}, state={2}, descriptionUrl={3}, error={4}", enableOnvifBackchannelRequireHeader, connectionBehavior.ConnectTimeout, session.RtspClientSession?.State, connectionBehavior.DescriptionUrl, ex2.Message);
            }
            // Cleanup runs before the rethrow so the failed attempt's connection is closed before
            // any retry starts.
            await session.CleanupAsync();
            throw;
        }
    }
    private void WarnOnClockRateMismatch(BackchannelNegotiation negotiation)
    {
        if (negotiation.AdvertisedClockRate != negotiation.ClockRate)
        {
            log.Warn("ONVIF backchannel advertised RTP clock rate {0} for encoding {1}. Using effective clock rate {2} for transmit.", negotiation.AdvertisedClockRate, negotiation.EncodingName ?? "<unknown>", negotiation.ClockRate);
        }
    }
}
