/*
 * Shape kinds assigned from a parameter's coordinate, line, box or polygon type.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public enum ShapeType
    {
        Coordinate,
        Line,
        Box,
        Polygon
    }
}
