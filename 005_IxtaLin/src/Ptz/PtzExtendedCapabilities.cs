/*
 * The same three support flags as PtzCapabilities plus a traverse flag, all set once by the
 * constructor. This type does not derive from PtzCapabilities, so neither can stand in for the
 * other.
 */
namespace IxtaLin.Ptz
{
    public class PtzExtendedCapabilities
    {
        public PtzExtendedCapabilities(bool isPtzSupported, bool isZoomSupported, bool isFocusSupported, bool isTraverseSupported)
        {
            IsPtzSupported = isPtzSupported;
            IsZoomSupported = isZoomSupported;
            IsFocusSupported = isFocusSupported;
            IsTraverseSupported = isTraverseSupported;
        }

        public bool IsPtzSupported { get; private set; }

        public bool IsZoomSupported { get; private set; }

        public bool IsFocusSupported { get; private set; }

        public bool IsTraverseSupported { get; private set; }
    }
}
