namespace Telvonex.MediaStreaming.BranenorAudio.Http.Private;

internal interface IConnectionRequestService
{
    /// <summary>
    /// TrySetAuthorizationHeader returns the request unchanged when no credentials are set.
    /// </summary>
    HttpConnectionRequest CreateConnectionRequest(HttpConnectionParameters httpConnectionParameters);

    /// <summary>
    /// Attempts to set the authorization header to the request, if the credentials are not null.
    /// </summary>
    HttpConnectionRequest TrySetAuthorizationHeader(HttpConnectionRequest request);
}
