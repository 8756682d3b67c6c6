/*
 * Read-only holder for a named pixel-polygon privacy mask and its optional zoom low limit, keeping
 * the given point sequence reference without validating it.
 */
using System.Collections.Generic;

namespace IxtaLin.PrivacyMasks.Parameters
{
    public class PixelBasedPrivacyMaskParameter
    {
        public PixelBasedPrivacyMaskParameter(
            string name,
            IEnumerable<Position> positions,
            int? zoomLowLimit = null)
        {
            Name = name;
            PolygonPoints = positions;
            ZoomLowLimit = zoomLowLimit;
        }

        public string Name { get; }

        public IEnumerable<Position> PolygonPoints { get; }

        public int? ZoomLowLimit { get; }
    }
}
