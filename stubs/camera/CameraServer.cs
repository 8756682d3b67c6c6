// Camera stand-in: the web host. Each feature is a static class with a Map method; add a new one with
// one line in MapFeatures.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Telvonex.Stubs.Camera;

public sealed class CameraServer : IAsyncDisposable
{
    private readonly WebApplication app;

    private CameraServer(WebApplication app, CameraState state)
    {
        this.app = app;
        State = state;
    }

    public CameraState State { get; }

    public Uri BaseAddress { get; private set; }

    public int Port => BaseAddress.Port;

    public static async Task<CameraServer> StartAsync(CameraOptions options)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls($"http://127.0.0.1:{options.Port}");
        builder.WebHost.ConfigureKestrel(k => k.AllowSynchronousIO = true);
        var state = new CameraState(options);
        builder.Services.AddSingleton(state);

        var app = builder.Build();
        app.UseMiddleware<CameraAuthentication>();
        MapFeatures(app);

        var server = new CameraServer(app, state);
        await app.StartAsync();
        string address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        server.BaseAddress = new Uri(address);
        return server;
    }

    private static void MapFeatures(WebApplication app)
    {
        ParamCgi.Map(app);
        BasicDeviceInfoCgi.Map(app);
        ApiDiscoveryCgi.Map(app);
        ImageCgi.Map(app);
        ApplicationsCgi.Map(app);
        StreamProfileCgi.Map(app);
        StorageCgi.Map(app);
        NetworkSettingsCgi.Map(app);
        DecoderCgi.Map(app);
        DecoderV1Cgi.Map(app);
        ZipStreamCgi.Map(app);
        PingTestCgi.Map(app);
        LensParamsCgi.Map(app);
        VideoOutputCgi.Map(app);
        PrivacyMaskCgi.Map(app);
        MotionDetectionCgi.Map(app);
        RaidCgi.Map(app);
        PtzCgi.Map(app);
        PtzAutotrackingCgi.Map(app);
        NvrCgi.Map(app);
        NvrSystemCgi.Map(app);
        NvrDevicesCgi.Map(app);
        RecordingGroupCgi.Map(app);
        NetworkShareCgi.Map(app);
        MediaPushCgi.Map(app);
        PastPullCgi.Map(app);
        ExportCgi.Map(app);
        RecordingStorageCgi.Map(app);
        SoapServices.Map(app);
        AdminCgi.Map(app);
        FirmwareCgi.Map(app);
        ServicesCgi.Map(app);
        MiscCgi.Map(app);
        OverlayCgi.Map(app);
        FeatureControlCgi.Map(app);
        ClientNotesCgi.Map(app);
        MediaAmp.Map(app);
    }

    /// <summary>Completes when the host is asked to stop (Ctrl+C, SIGTERM).</summary>
    public Task WaitForShutdownAsync() => app.WaitForShutdownAsync();

    public async ValueTask DisposeAsync()
    {
        await app.StopAsync();
        await app.DisposeAsync();
    }
}
