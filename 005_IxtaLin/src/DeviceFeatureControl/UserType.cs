/*
 * Typed roles for Feature.Users; their string forms appear among the API constants.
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
