/*
 * Three frame kinds; IntraFrame, PredictedFrame and FFrame are aliases sharing their values.
 */
namespace Telvonex.MediaStreaming;

public enum FrameType
{
    KeyFrame,
    PredictiveFrame,
    FastForwardFrame,
    IntraFrame = KeyFrame,
    PredictedFrame = PredictiveFrame,
    FFrame = FastForwardFrame
}
