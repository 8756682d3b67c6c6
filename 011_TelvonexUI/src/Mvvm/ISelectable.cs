/*
 * Declares a selectable item with a change event, plus a Selected/Deselected enum.
 */
using System;

namespace Telvonex.UI.Mvvm
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }

        event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;
    }

    public enum SelectionAction
    {
        Selected,
        Deselected
    }
}
