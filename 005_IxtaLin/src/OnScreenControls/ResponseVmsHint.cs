/*
 * Lists the hint values Display and Store, plus Unknown; the attribute silences a spelling
 * warning.
 */
using System.Diagnostics.CodeAnalysis;

namespace IxtaLin.OnScreenControls;

[SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", Justification ="Is spelled correctly")]
public enum ResponseVmsHint
{
    Display,
    Store,
    Unknown
}
