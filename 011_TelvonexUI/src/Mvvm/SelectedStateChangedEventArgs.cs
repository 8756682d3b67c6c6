using System;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Event data for <see cref="ISelectable.IsSelectedChanged"/>.
    /// </summary>
    public class SelectedStateChangedEventArgs : EventArgs
    {
        public SelectedStateChangedEventArgs(SelectionAction action)
        {
            Action = action;
        }

        public SelectionAction Action { get; }
    }
}
