/*
 * Lists kinds of response value, ending with Unknown.
 */
namespace IxtaLin.OnScreenControls;

public enum ResponseValueType
{
    String,
    Integer,
    Boolean,
    Array,
    Object,
    Unknown
}
