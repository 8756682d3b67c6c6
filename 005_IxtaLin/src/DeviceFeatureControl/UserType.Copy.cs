/*
 * Feature user roles parsed from "admin", "operator" and "event"; other strings throw.
 */
namespace IxtaLin.DeviceFeatureControl
{
    public enum UserType
    {
        Admin,
        Operator,
        Event
    }
}
