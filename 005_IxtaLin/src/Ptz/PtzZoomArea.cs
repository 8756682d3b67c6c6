/*
 * Pairs a System.Drawing center Point and area Size with an unsigned zoom factor, all stored
 * unchecked and fixed after construction.
 */
namespace IxtaLin.Ptz
{
    using System.Drawing;

    public class PtzZoomArea
    {
        public PtzZoomArea(Point point, uint factor, Size size)
        {
            CenterPoint = point;
            ZoomFactor = factor;
            AreaSize = size;
        }

        public Size AreaSize { get; private set; }

        public Point CenterPoint { get; private set; }

        public uint ZoomFactor { get; private set; }
    }
}
