namespace Telvonex.MediaStreaming.RtspClient;

public static class HttpConstants
{
    /// <summary>
    /// Used infinite length is needed in long lasting connections
    /// </summary>
    public const int HttpPostContentLengthDefaultValue = 32767;
}
