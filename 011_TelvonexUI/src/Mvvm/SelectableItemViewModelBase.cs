using System;
using System.Linq.Expressions;
using Telvonex.Core;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A base implmentation for a viewmodel supporting <see cref="ISelectable" />.
    /// </summary>
    public abstract class SelectableItemViewModelBase : ViewModelBase, ISelectable
    {
        private bool isSelected;
        private bool isReadOnly;

        /// <summary>Initializes a new instance of the <see cref="SelectableItemViewModelBase" /> class.</summary>
        protected SelectableItemViewModelBase()
        {
        }

        /// <summary>Occurs when the value of <see cref="ISelectable.IsSelected" /> is changed.</summary>
        public event EventHandler<SelectedStateChangedEventArgs> IsSelectedChanged;

        /// <summary>Gets or sets a value indicating whether this instance is selected.</summary>
        /// <value>True if this instance is selected, otherwise false.</value>
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Equal values and read-only state are ignored silently: no field change, no
                // PropertyChanged and no IsSelectedChanged.
                if (value != isSelected && !IsReadOnly)
                {
                    isSelected = value;

                    // Notify "Observer" that something changed
                    this.OnPropertiesChanged(() => IsSelected);

                    // We state => IsSelected
                    // "Observer" wants to be notified in a generic way
                    var e = new SelectedStateChangedEventArgs(value ? SelectionAction.Selected : SelectionAction.Deselected);
                    // Raised after the field and PropertyChanged are updated, so handlers such as
                    // a SelectableCollection read the new IsSelected value.
                    OnIsSelectedChanged(e);
                }
            }
        }

        /// <summary>Gets or sets a value indicating whether [read only].</summary>
        /// <value>True if ReadOnly, otherwise false.</value>
        protected bool IsReadOnly
        {
            // Setting read-only keeps the current selection; it only blocks later changes.
            get { return isReadOnly; }
            set { isReadOnly = value; }
        }

        /// <summary>Called when the value of <see cref="ISelectable.IsSelected" /> is changed.</summary>
        /// <param name="e">The <see cref="SelectedStateChangedEventArgs"/> instance containing the event data.</param>
        protected virtual void OnIsSelectedChanged(SelectedStateChangedEventArgs e)
        {
            // Overrides should call the base so IsSelectedChanged subscribers are still notified.
            RaiseEvent(IsSelectedChanged, e);
        }

        /// <summary>Raises a specified event.</summary>
        /// <typeparam name="T">Whatever type the <paramref name="e" /> parameter will be.</typeparam>
        /// <param name="handler">The handler.</param>
        /// <param name="e">The event args.</param>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            // With no subscribers the handler is null and nothing is raised.
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
