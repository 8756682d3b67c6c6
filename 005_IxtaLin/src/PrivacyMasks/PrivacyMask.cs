/*
 * Immutable holder for a mask name, its polygon as a string, and an optional zoom low limit that
 * stays null when that constructor argument is left out.
 */
namespace IxtaLin.PrivacyMasks
{
    public class PrivacyMask
    {
        public PrivacyMask(string name, string ptPolygon, int? zoomLowLimit = null)
        {
            Name = name;
            PtPolygon = ptPolygon;
            ZoomLowLimit = zoomLowLimit;
        }

        public string Name { get; private set; }

        public string PtPolygon { get; private set; }

        public int? ZoomLowLimit { get; private set; }
    }
}
