/*
 * Carries one parsed RTSP parameter, with its name and value, to the handlers of an event.
 */
namespace Telvonex.MediaStreaming.Protocols.Rtsp
{
    public class RtspParameterEventArgs : EventArgs
    {
        public RtspParameterEventArgs(RtspParameter parameter)
        {
            Parameter = parameter;
        }

        public RtspParameter Parameter { get; }
    }
}
