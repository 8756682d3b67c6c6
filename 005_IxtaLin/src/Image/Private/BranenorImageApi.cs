/*
 * Holds the snapshot path, the query-parameter names for camera, resolution, overlays, rotation
 * and overview, and the strings "0" and "1" used to switch a parameter off or on.
 */
namespace IxtaLin.Image.Private
{
    internal static class BranenorImageApi
    {
        internal const string ImageCgiPath = "telvonex-cgi/jpg/image.cgi";

        // Query parameter
        internal const string CameraParameter = "camera";
        internal const string ResolutionParameter = "resolution";
        internal const string ShowClockParameter = "clock";
        internal const string ShowDateParameter = "date";
        internal const string ShowTextParameter = "text";
        internal const string ShowOverlayImageParameter = "overlayimage";
        internal const string RotationParameter = "rotation";
        internal const string OverviewParameter = "overview";

        // Query parameter values
        internal const string DisableValue = "0";
        internal const string EnableValue = "1";
    }
}
