using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Telvonex.BodyWorn.Swift.SwiftCore;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using Telvonex.BodyWorn.Swift.SwiftStreaming;
using Xunit;

namespace Telvonex.Tests.BodyWornSwift;

public sealed class SwiftListenerTests : IDisposable
{
    private readonly TestCallBackHandler handler = new();
    private readonly SwiftListener listener;
    private readonly HttpClient client = new();

    public SwiftListenerTests()
    {
        listener = SwiftContainer.GetSwiftListener(handler);
        listener.Start();
    }

    public void Dispose()
    {
        listener.Stop();
        client.Dispose();
    }

    private string BaseUrl => $"http://127.0.0.1:{handler.Configuration.LocalHttpPort}/ralnono/bodyworn/";

    [Fact]
    public async Task AuthenticationIssuesTokenAndStorageUrl()
    {
        var response = await AuthenticateAsync("officer", "secret");

        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Contains(response.Headers.GetValues("X-Auth-Token").Single(), handler.Tokens);
        Assert.Equal($"http://127.0.0.1:{handler.Configuration.LocalHttpPort}/ralnono/bodyworn/v1.0/Bodyworn", response.Headers.GetValues("X-Storage-Url").Single());

        Assert.Equal(HttpStatusCode.Unauthorized, (await AuthenticateAsync("officer", "wrong")).StatusCode);
    }

    [Fact]
    public async Task UploadWithMetadataReachesHandler()
    {
        var token = (await AuthenticateAsync("officer", "secret")).Headers.GetValues("X-Auth-Token").Single();

        var container = await SendAsync(HttpMethod.Put, "v1.0/Bodyworn/rec-42", token, null, ("X-Container-Meta-Bwcserialnumber", "BWC-7"));
        var upload = await SendAsync(HttpMethod.Put, "v1.0/Bodyworn/rec-42/clip.mkv", token, "video bytes",
            ("X-Object-Meta-Filetype", "mkv"), ("X-Object-Meta-Starttime", "2026-12-13T10:00:00Z"), ("X-Container-Meta-Bwcserialnumber", "BWC-7"));

        Assert.Equal(HttpStatusCode.Created, container.StatusCode);
        Assert.Equal(HttpStatusCode.Created, upload.StatusCode);
        Assert.Equal("rec-42", Assert.Single(handler.Containers));
        var stored = Assert.Single(handler.Uploads);
        Assert.Equal(("rec-42", "clip.mkv", "BWC-7", "video bytes"), (stored.Container, stored.FileName, stored.Serial, stored.Content));
        Assert.Equal(new DateTime(2026, 12, 13, 10, 0, 0, DateTimeKind.Utc), stored.StartTime);

        // A handler that fails is answered with a server error, not read as a success.
        Assert.Equal(HttpStatusCode.InternalServerError, (await SendAsync(HttpMethod.Put, "v1.0/Bodyworn/rec-full", token, null)).StatusCode);
    }

    [Fact]
    public async Task RequestWithUnknownTokenIsRefused()
    {
        var response = await SendAsync(HttpMethod.Put, "v1.0/Bodyworn/rec-43/clip.mkv", "forged", "video bytes", ("X-Object-Meta-Filetype", "mkv"));

        Assert.Equal(HttpStatusCode.Unauthorized, response.StatusCode);
        Assert.Empty(handler.Uploads);
    }

    [Fact]
    public async Task CapabilitiesAreServedWithEtagAndOtherGetsRefused()
    {
        var token = (await AuthenticateAsync("officer", "secret")).Headers.GetValues("X-Auth-Token").Single();

        var capabilities = await SendAsync(HttpMethod.Get, "v1.0/Bodyworn/system/capabilities.json", token, null);
        var listing = await SendAsync(HttpMethod.Get, "v1.0/Bodyworn/rec-42", token, null);

        Assert.Equal(TestCallBackHandler.Capabilities, await capabilities.Content.ReadAsStringAsync());
        Assert.Equal(32, capabilities.Headers.GetValues("Etag").Single().Length);
        Assert.Equal(HttpStatusCode.BadRequest, listing.StatusCode);
    }

    private Task<HttpResponseMessage> AuthenticateAsync(string user, string key) =>
        SendAsync(HttpMethod.Get, "auth/v1.0/", null, null, ("X-Auth-User", user), ("X-Auth-Key", key));

    private Task<HttpResponseMessage> SendAsync(HttpMethod method, string path, string token, string body, params (string Name, string Value)[] headers)
    {
        var request = new HttpRequestMessage(method, BaseUrl + path);
        if (body != null)
        {
            request.Content = new StringContent(body, Encoding.UTF8);
        }
        else if (method != HttpMethod.Get)
        {
            request.Content = new ByteArrayContent([]);
        }

        if (token != null)
        {
            request.Headers.Add("X-Auth-Token", token);
        }

        foreach (var (name, value) in headers)
        {
            request.Headers.Add(name, value);
        }

        return client.SendAsync(request);
    }

    internal static int FreePort()
    {
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        return ((IPEndPoint)socket.LocalEndpoint).Port;
    }

    /// <summary>
    /// The host's side: issues tokens for one user, requires them, and keeps what was uploaded.
    /// </summary>
    private sealed class TestCallBackHandler : ISwiftCallBackHandler
    {
        public const string Capabilities = "{\"upload\":true}";

        public SwiftServerBindingConfiguration Configuration { get; } = new()
        {
            LocalIPAddress = "127.0.0.1", LocalHttpPort = FreePort(), PublicIPAddress = "127.0.0.1", PublicHttpsPort = FreePort()
        };

        public ConcurrentBag<string> Tokens { get; } = new();
        public ConcurrentBag<string> Containers { get; } = new();
        public ConcurrentBag<(string Container, string FileName, string Serial, string Content, DateTime StartTime)> Uploads { get; } = new();

        public ISwiftServerBindingConfiguration GetListenerHttpConfiguration() => Configuration;

        public Task<ISwiftAuthenticationResponse> AuthenticationCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct)
        {
            if (dto.AuthenticationDto.UserName != "officer" || dto.AuthenticationDto.Password != "secret")
            {
                return Task.FromResult<ISwiftAuthenticationResponse>(new SwiftAuthenticationResponseDto { HttpStatusCode = HttpStatusCode.Unauthorized });
            }

            var token = Guid.NewGuid().ToString("N");
            Tokens.Add(token);
            return Task.FromResult<ISwiftAuthenticationResponse>(new SwiftAuthenticationResponseDto
            {
                HttpStatusCode = HttpStatusCode.OK,
                AuthenticationResponse = new SwiftAuthenticationDto { Token = token, ApiPath = "ralnono/bodyworn/v1.0/Bodyworn" }
            });
        }

        public Task<ISwiftResponseDto> AddContainerCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Authorized(dto, () =>
        {
            if (dto.ContainerDto.RecordingContainerId == "rec-full") throw new IOException("disk full");
            Containers.Add(dto.ContainerDto.RecordingContainerId);
            return new SwiftResponseDto(null, HttpStatusCode.Created);
        });

        public Task<ISwiftResponseDto> UploadRecordingCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Authorized(dto, () =>
        {
            using var reader = new StreamReader(dto.ObjectDto.RequestStream);
            Uploads.Add((dto.ContainerDto.RecordingContainerId, dto.ObjectDto.FileName, dto.ContainerDto.BwcSerialNumber, reader.ReadToEnd(), dto.ObjectDto.StartTime));
            return new SwiftResponseDto(null, HttpStatusCode.Created);
        });

        public Task<ISwiftResponseDto> GetCapabilitiesCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) =>
            Authorized(dto, () => new SwiftResponseDto(Capabilities, HttpStatusCode.OK));

        public Task<ISwiftResponseDto> UserManagementCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> DeviceManagementCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> ReadCategoriesCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> UploadRecordingEventsAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> StoreUploadedRecordingAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> AddMetadataCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> TreeDoneAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> StoreCorruptRecordingCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();
        public Task<ISwiftResponseDto> StoreRalnonoBookmarkCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => NotUsed();

        private Task<ISwiftResponseDto> Authorized(IBodyWornRequestDto dto, Func<ISwiftResponseDto> action) =>
            Task.FromResult(Tokens.Contains(dto.AuthenticationDto.Token) ? action() : new SwiftResponseDto(null, HttpStatusCode.Unauthorized));

        private static Task<ISwiftResponseDto> NotUsed() => Task.FromResult<ISwiftResponseDto>(new SwiftResponseDto(null, HttpStatusCode.NotImplemented));
    }
}
