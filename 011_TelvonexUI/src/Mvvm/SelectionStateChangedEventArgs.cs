using System;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// Event data for <see cref="SelectableCollection{T}.SelectionChanged"/>: what happened and to which item.
    /// </summary>
    public class SelectionStateChangedEventArgs : EventArgs
    {
        public SelectionStateChangedEventArgs(SelectionAction action, ISelectable item)
        {
            Action = action;
            Item = item;
        }

        public SelectionAction Action { get; }

        public ISelectable Item { get; }
    }
}
