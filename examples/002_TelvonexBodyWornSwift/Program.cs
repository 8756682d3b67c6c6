// Example for part 002: the body-worn upload server on 127.0.0.1 with a handler that stores uploads in a folder.
// Usage: dotnet run --project examples/002_TelvonexBodyWornSwift [port] [folder]   (stops on Ctrl+C)
// It listens on port and port+1; user "officer" with key "secret" gets a token (see the README for curl).
using System.Collections.Concurrent;
using System.Net;
using Telvonex.BodyWorn.Swift.SwiftCore;
using Telvonex.BodyWorn.Swift.SwiftInterfaces;
using Telvonex.BodyWorn.Swift.SwiftStreaming;

// Runs a body-worn upload server on the loopback address until Ctrl+C, with FolderHandler
// answering every camera callback. A successful sign-in creates a random token and stores it in
// the handler's dictionary. Every other callback goes through Authorized, which runs the callback
// only for a known token and answers 401 otherwise. The container and upload callbacks write under
// the chosen folder, and the remaining callbacks answer 200 with an empty JSON object. Tokens live
// only in memory, so tokens issued before a restart are unknown afterwards.
var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
// CreateDirectory creates the folder and any missing parents, or returns the existing one, and
// FullName gives the absolute path that is printed and handed to the handler.
var folder = Directory.CreateDirectory(args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "bodyworn-uploads")).FullName;

var listener = SwiftContainer.GetSwiftListener(new FolderHandler(port, folder));
listener.Start();
Console.WriteLine($"Listening on http://127.0.0.1:{port}/ralnono/bodyworn/, storing uploads in {folder}. Ctrl+C stops.");

var stop = new TaskCompletionSource();
// Setting e.Cancel keeps the process from ending at once, so the await below returns and
// listener.Stop runs; TrySetResult does not throw on a second Ctrl+C.
Console.CancelKeyPress += (_, e) => { e.Cancel = true; stop.TrySetResult(); };
await stop.Task;
listener.Stop();

internal sealed class FolderHandler(int port, string folder) : ISwiftCallBackHandler
{
    /// <summary>
    /// Used as a concurrent set of issued tokens: only ContainsKey is read, and the bool value is
    /// never looked at.
    /// </summary>
    private readonly ConcurrentDictionary<string, bool> tokens = new();

    /// <summary>
    /// Plain HTTP binds to port and HTTPS to port + 1, for example 8080 and 8081 with the default.
    /// </summary>
    public ISwiftServerBindingConfiguration GetListenerHttpConfiguration() => new SwiftServerBindingConfiguration
    {
        LocalIPAddress = "127.0.0.1", LocalHttpPort = port, PublicIPAddress = "127.0.0.1", PublicHttpsPort = port + 1
    };

    public Task<ISwiftAuthenticationResponse> AuthenticationCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct)
    {
        // Starts as 401 without a token body, so any other name or password is refused unchanged.
        var response = new SwiftAuthenticationResponseDto { HttpStatusCode = HttpStatusCode.Unauthorized };
        if (dto.AuthenticationDto.UserName == "officer" && dto.AuthenticationDto.Password == "secret")
        {
            // The "N" format gives 32 hex digits without hyphens.
            var token = Guid.NewGuid().ToString("N");
            tokens[token] = true;
            response.HttpStatusCode = HttpStatusCode.OK;
            response.AuthenticationResponse = new SwiftAuthenticationDto { Token = token, ApiPath = "ralnono/bodyworn/v1.0/Bodyworn" };
        }

        return Task.FromResult<ISwiftAuthenticationResponse>(response);
    }

    public Task<ISwiftResponseDto> AddContainerCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Authorized(dto, () =>
    {
        // Path.GetFileName keeps only the last segment of the container id, so an id such as "a/b"
        // names the folder "b" directly under the upload folder.
        Directory.CreateDirectory(Path.Combine(folder, Path.GetFileName(dto.ContainerDto.RecordingContainerId)));
        return Task.FromResult<ISwiftResponseDto>(new SwiftResponseDto(null, HttpStatusCode.Created));
    });

    public Task<ISwiftResponseDto> UploadRecordingCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Authorized(dto, async () =>
    {
        // The folder is created again because an upload does not depend on a prior container call;
        // if it exists, this just returns it.
        var directory = Directory.CreateDirectory(Path.Combine(folder, Path.GetFileName(dto.ContainerDto.RecordingContainerId)));
        var path = Path.Combine(directory.FullName, Path.GetFileName(dto.ObjectDto.FileName));
        // File.Create overwrites a file of the same name, and the using block closes it before
        // FileInfo reads the length.
        await using (var file = File.Create(path))
        {
            await dto.ObjectDto.RequestStream.CopyToAsync(file, ct);
        }

        Console.WriteLine($"Stored {path} ({new FileInfo(path).Length} bytes) from camera {dto.ContainerDto.BwcSerialNumber}");
        return new SwiftResponseDto(null, HttpStatusCode.Created);
    });

    public Task<ISwiftResponseDto> UserManagementCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> DeviceManagementCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> GetCapabilitiesCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> ReadCategoriesCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> UploadRecordingEventsAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> StoreUploadedRecordingAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> AddMetadataCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> TreeDoneAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> StoreCorruptRecordingCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);
    public Task<ISwiftResponseDto> StoreRalnonoBookmarkCallbackAsync(IBodyWornRequestDto dto, CancellationToken ct) => Accepted(dto);

    /// <summary>
    /// A known token gets 200 with "{}", and an unknown one gets 401 through Authorized.
    /// </summary>
    private Task<ISwiftResponseDto> Accepted(IBodyWornRequestDto dto) =>
        Authorized(dto, () => Task.FromResult<ISwiftResponseDto>(new SwiftResponseDto("{}", HttpStatusCode.OK)));

    /// <summary>
    /// A null or unknown token gets 401 without running action, so no folder or file is touched.
    /// </summary>
    private Task<ISwiftResponseDto> Authorized(IBodyWornRequestDto dto, Func<Task<ISwiftResponseDto>> action) =>
        dto.AuthenticationDto.Token != null && tokens.ContainsKey(dto.AuthenticationDto.Token)
            ? action()
            : Task.FromResult<ISwiftResponseDto>(new SwiftResponseDto(null, HttpStatusCode.Unauthorized));
}
