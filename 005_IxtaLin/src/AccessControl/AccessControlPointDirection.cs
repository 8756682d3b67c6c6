/*
 * The direction of an access point, with Undefined when none is given.
 */
namespace IxtaLin.AccessControl
{
    public enum AccessControlPointDirection
    {
        Undefined,
        In,
        Out
    }
}
