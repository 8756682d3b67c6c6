/*
 * Reply hints parsed from "display" and "store"; any other text, including none, becomes Unknown.
 */
namespace IxtaLin.DeviceFeatureControl
{
    using System.Diagnostics.CodeAnalysis;

    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification = "Is spelled correctly")]
    public enum ResponseVmsHint
    {
        Display,
        Store,
        Unknown
    }
}
