/*
 * Chooses whether RangeParameter writes its value truncated to an integer or as a fraction.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public enum UnitType
    {
        Integer,
        Fraction
    }
}
