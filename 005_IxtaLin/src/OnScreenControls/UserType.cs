/*
 * Lists four user kinds; Admin is zero, the default.
 */
namespace IxtaLin.OnScreenControls
{
    public enum UserType
    {
        Admin,
        Operator,
        Event,
        Ptz
    }
}
