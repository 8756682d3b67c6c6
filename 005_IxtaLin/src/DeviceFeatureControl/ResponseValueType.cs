/*
 * Trigger reply value kinds; unrecognized type strings map to Unknown.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public enum ResponseValueType
    {
        String,
        Integer,
        Boolean,
        Array,
        Object,
        Unknown
    }
}
