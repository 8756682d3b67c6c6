/*
 * Registers ButtonPanel's own default style key, so themes look up a style keyed by this type
 * rather than the base control's.
 */
using System.Windows;

namespace Telvonex.UI.Controls.Panel
{
    /// <summary>
    /// Represents a custom <see cref="CustomItemsControl"/>.
    /// </summary>
    public class ButtonPanel : CustomItemsControl
    {
        static ButtonPanel()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(ButtonPanel), new FrameworkPropertyMetadata(typeof(ButtonPanel)));
        }
    }
}
