/*
 * Lists shapes, from a single coordinate up to a polygon.
 */
namespace IxtaLin.OnScreenControls
{
    public enum ShapeType
    {
        Coordinate,
        Line,
        Box,
        Polygon
    }
}
