/*
 * The four shape kinds a ShapeParameter can describe.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public enum ShapeType
    {
        Coordinate,
        Line,
        Box,
        Polygon,
    }
}
