/*
 * Lists two numeric unit kinds, Integer and Fraction.
 */
namespace IxtaLin.OnScreenControls
{
    public enum UnitType
    {
        Integer,
        Fraction
    }
}
