/*
 * Asynchronously sets a named parameter value on an RTSP session.
 */
namespace Telvonex.MediaStreaming.RtspClient;

public interface IRtspSessionController
{
    Task SetParameterAsync(string name, string value);
}
