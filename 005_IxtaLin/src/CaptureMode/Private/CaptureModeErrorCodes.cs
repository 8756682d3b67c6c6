/*
 * Names the capture mode API's numeric error codes, each with an explicit value in the 2000, 4000
 * or 8000 range.
 */
namespace IxtaLin.CaptureMode.Private
{
    internal enum CaptureModeErrorCodes
    {
        ResourceAllocationFailed = 2000,
        InternalErrorWhileGettingConfiguredCaptureMode = 2001,
        InternalErrorWhileGettingAvailableCaptureModes = 2002,
        InvalidJsonFormat = 4000,
        ParameterNotFound = 4001,
        InternalError = 8000,
    }
}
