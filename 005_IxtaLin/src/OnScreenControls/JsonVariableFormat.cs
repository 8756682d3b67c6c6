/*
 * Lists kinds of JSON value, with Unknown as the last member.
 */
namespace IxtaLin.OnScreenControls
{
    public enum JsonVariableFormat
    {
        String,
        Integer,
        Fraction,
        Exponent,
        Boolean,
        Array,
        Null,
        Unknown
    }
}
