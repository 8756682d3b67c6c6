/*
 * Tests whether an ONVIF device will accept an audio backchannel by opening a session and then
 * tearing it down again. A factory delegate turns the connection behavior into a session provider.
 * Initialization errors that are not fatal become a failed ProbeStatus carrying the exception
 * message. Cleanup always runs, even after a failure, and its own errors are only logged, so the
 * probe returns a status instead of throwing for non-fatal errors.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.MediaStreaming.OnvifAudio;
using Telvonex.MediaStreaming.OnvifAudio.Private;
namespace Telvonex.MediaStreaming.OnvifAudio;
public class OnvifBackchannelProbe
{
    private readonly Func<OnvifBackchannelConnectionBehavior, IOnvifBackchannelSessionProvider> createSessionProvider;
    private readonly ILog log = Log.Create();
    /// <summary>
    /// By default the probe uses the real transmitter provider; the internal constructor lets
    /// another provider factory be supplied instead.
    /// </summary>
    public OnvifBackchannelProbe() : this((behavior) => new OnvifBackchannelAudioTransmitterProvider().CreateSessionProvider(behavior))
    {
    }
    internal OnvifBackchannelProbe(Func<OnvifBackchannelConnectionBehavior, IOnvifBackchannelSessionProvider> createSessionProvider)
    {
        Parameter.RequiresNotNull(createSessionProvider);
        this.createSessionProvider = createSessionProvider;
    }
    public async Task<ProbeStatus> ProbeAsync(OnvifBackchannelConnectionBehavior connectionBehavior, CancellationToken ct)
    {
        IOnvifBackchannelSessionProvider sessionProvider;
        IBackchannelSession? session;
        ProbeStatus probeStatus;
        Parameter.RequiresNotNull(connectionBehavior);
        sessionProvider = createSessionProvider(connectionBehavior);
        session = null;
        probeStatus = ProbeStatus.Success();
        try
        {
            (IBackchannelSession BackchannelSession, _) = await sessionProvider.InitializeAsync(ct);
            session = BackchannelSession;
        }
        catch (Exception x) when (x.IsNotFatal())
        {
            log.Warn("ONVIF backchannel probe failed for {0}. error={1}: {2}", connectionBehavior.DescriptionUrl, x.GetType().Name, x.Message);
            probeStatus = ProbeStatus.Failure(x.Message);
        }
        finally
        {
            // Session stays null if initialization threw, so cleanup then does nothing.
            await CleanupQuietlyAsync(session, connectionBehavior.DescriptionUrl);
        }
        return probeStatus;
    }
    private async Task CleanupQuietlyAsync(IBackchannelSession? session, Uri descriptionUrl)
    {
        try
        {
            // A null session awaits an already completed task instead of throwing.
            await (session?.CleanupAsync() ?? Task.CompletedTask);
        }
        catch (Exception x) when (x.IsNotFatal())
        {
            log.Warn("Failed to stop ONVIF backchannel probe cleanly for {0}: {1}", descriptionUrl, x.Message);
        }
    }
}
