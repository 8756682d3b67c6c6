/*
 * Each RtspMethod value maps to the text RTSP uses for it, and an unlisted value throws
 * ArgumentException.
 */
namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    public static class RtspMethodConverter
    {
        public static string ToText(RtspMethod method)
        {
            switch (method)
            {
                case RtspMethod.Options: return "OPTIONS";
                case RtspMethod.Describe: return "DESCRIBE";
                case RtspMethod.Setup: return "SETUP";
                // Two-word methods are written with an underscore, as in GET_PARAMETER, not in
                // camel case.
                case RtspMethod.GetParameter: return "GET_PARAMETER";
                case RtspMethod.Play: return "PLAY";
                case RtspMethod.Pause: return "PAUSE";
                case RtspMethod.Teardown: return "TEARDOWN";
                case RtspMethod.SetParameter: return "SET_PARAMETER";
                default: throw new ArgumentException("Unknown RTSP method: " + method, nameof(method));
            }
        }
    }
}
