/*
 * Range parameter units; only "integer" and "fraction" parse, anything else throws.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public enum UnitType
    {
        Integer,
        Fraction
    }
}
