/*
 * Three support flags for a device (PTZ, zoom and focus), set once by the constructor and
 * read-only outside the class.
 */
namespace IxtaLin.Ptz
{
    public class PtzCapabilities
    {
        public PtzCapabilities(bool isPtzSupported, bool isZoomSupported, bool isFocusSupported)
        {
            IsPtzSupported = isPtzSupported;
            IsZoomSupported = isZoomSupported;
            IsFocusSupported = isFocusSupported;
        }

        public bool IsPtzSupported { get; private set; }

        public bool IsZoomSupported { get; private set; }

        public bool IsFocusSupported { get; private set; }
    }
}
