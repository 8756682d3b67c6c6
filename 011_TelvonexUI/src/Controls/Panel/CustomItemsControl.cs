using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Telvonex.UI.Controls.Panel
{
    /// <summary>
    /// Represents an <see cref="ItemsControl"/> with a custom <see cref="AutomationPeer"/>.
    /// </summary>
    public class CustomItemsControl : ItemsControl
    {
        /// <summary>
        /// Creates a <see cref="CustomItemsControlAutomationPeer"/> for use in UI Automation, a
        /// Microsoft framework that provides programmatic access to user interface (UI) elements.
        /// </summary>
        /// <returns>A <see cref="CustomItemsControlAutomationPeer"/> object for this list box control.</returns>
        protected override AutomationPeer OnCreateAutomationPeer()
            => new CustomItemsControlAutomationPeer(this);
    }
}
