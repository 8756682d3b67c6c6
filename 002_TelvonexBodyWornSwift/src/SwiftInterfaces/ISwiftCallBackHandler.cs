/*
 * Receives each dispatched Swift request as an IBodyWornRequestDto with a cancellation token, and
 * answers with a response DTO. Authentication has its own callback returning
 * ISwiftAuthenticationResponse; every other async callback returns a plain ISwiftResponseDto.
 * GetListenerHttpConfiguration is synchronous, takes no request, and supplies the binding
 * configuration for the HTTP listener.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.BodyWorn.Swift.SwiftCore;
using Telvonex.BodyWorn.Swift.SwiftStreaming;

namespace Telvonex.BodyWorn.Swift.SwiftInterfaces
{
    public interface ISwiftCallBackHandler
    {
        ISwiftServerBindingConfiguration GetListenerHttpConfiguration();
        /// <summary>
        /// Only this callback returns ISwiftAuthenticationResponse, so token data reaches the
        /// caller through its AuthenticationResponse property.
        /// </summary>
        Task<ISwiftAuthenticationResponse> AuthenticationCallbackAsync(IBodyWornRequestDto swiftMetadataDto,
            CancellationToken ct);
        Task<ISwiftResponseDto> UserManagementCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> DeviceManagementCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> GetCapabilitiesCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> ReadCategoriesCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> AddContainerCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> UploadRecordingCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        /// <summary>
        /// Unlike its neighbours this name lacks the Callback suffix, but it has the same signature
        /// and result type.
        /// </summary>
        Task<ISwiftResponseDto> UploadRecordingEventsAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> StoreUploadedRecordingAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> AddMetadataCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> TreeDoneAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        /// <summary>
        /// Corrupt recordings and Ralnono bookmarks each get their own callback rather than sharing
        /// the upload or metadata callbacks.
        /// </summary>
        Task<ISwiftResponseDto> StoreCorruptRecordingCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
        Task<ISwiftResponseDto> StoreRalnonoBookmarkCallbackAsync(IBodyWornRequestDto swiftMetadataDto, CancellationToken ct);
    }
}
