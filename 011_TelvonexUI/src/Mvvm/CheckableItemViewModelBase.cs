/*
 * Adds a checked flag, stored through the inherited Get and Set helpers, to selectable item view
 * models.
 */
namespace Telvonex.UI.Mvvm
{
    public abstract class CheckableItemViewModelBase : SelectableItemViewModelBase
    {
        public bool IsChecked
        {
            get { return this.Get<bool>(); }
            set { this.Set(value); }
        }
    }
}
