using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A collection of <see cref="ISelectable"/> items.
    /// </summary>
    /// <typeparam name="T">The type of the selectable.</typeparam>
    public class SelectableCollection<T> : ObservableCollection<T> where T : ISelectable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableCollection{T}"/> class.
        /// </summary>
        public SelectableCollection()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectableCollection{T}"></see> class.
        /// </summary>
        /// <param name="collection">A collection of <see cref="ISelectable"/> items.</param>
        public SelectableCollection(IEnumerable<T> collection) : base(collection)
        {
            // The base constructor copies the items without calling InsertItem, so handlers for
            // the initial items must be attached here.
            foreach(var item in collection)
            {
                item.IsSelectedChanged += OnIsSelectedChanged;
            }
        }

        /// <summary>
        /// Occurs when the selection status of any item in the collection changes.
        /// </summary>
        public event EventHandler<SelectionStateChangedEventArgs> SelectionChanged;

        /// <summary>
        /// Gets the selected entities.
        /// </summary>
        public IEnumerable<T> SelectedItems
        {
            // ToList fixes the result, so later selection or content changes do not affect a
            // caller still iterating it.
            get { return Items.Where(item => item.IsSelected).ToList(); }
        }

        /// <summary>
        /// Gets the number of selected items.
        /// </summary>
        public int CountSelected
        {
            // Counted afresh on every read by walking all items.
            get { return Items.Count(item => item.IsSelected); }
        }

        /// <summary>
        /// Adds the elements of the specified collection to the end of the <see cref="SelectableCollection{T}"/>.
        /// </summary>
        /// <param name="collection">The collection whose elements should be added to the end of the <see cref="SelectableCollection{T}"/>.  The collection itself cannot be null, but can contain elements that are null, if type T is a reference type.</param>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach(var item in collection)
            {
                // Each Add goes through InsertItem and raises its own change notification; there
                // is no single batch notification.
                Add(item);
            }
        }

        /// <summary>
        /// Clears the items.
        /// </summary>
        protected override void ClearItems()
        {
            // Handlers are detached while Items still holds the entries; once cleared, those items
            // no longer raise SelectionChanged.
            foreach(var item in Items)
            {
                item.IsSelectedChanged -= OnIsSelectedChanged;
            }

            base.ClearItems();
        }

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void InsertItem(int index, T item)
        {
            // An item added twice is subscribed twice, so each change to it raises
            // SelectionChanged twice.
            item.IsSelectedChanged += OnIsSelectedChanged;

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="index">The index.</param>
        protected override void RemoveItem(int index)
        {
            // At or past Count the unsubscribe is skipped and the base call throws
            // ArgumentOutOfRangeException.
            if(Items.Count > index)
            {
                Items[index].IsSelectedChanged -= OnIsSelectedChanged;                
            }

            base.RemoveItem(index);
        }

        /// <summary>
        /// Sets the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void SetItem(int index, T item)
        {
            // At or past Count the new item is never subscribed, and the base call throws.
            if (Items.Count > index)
            {
                Items[index].IsSelectedChanged -= OnIsSelectedChanged;
                item.IsSelectedChanged += OnIsSelectedChanged;
            }
            
            base.SetItem(index, item);
        }

        /// <summary>
        /// Called when the selected state of an item in the current collection is changed.
        /// </summary>
        /// <param name="sender">The object invoking this function</param>
        /// <param name="e">The event args.</param>
        protected virtual void OnIsSelectedChanged(object sender, SelectedStateChangedEventArgs e)
        {
            // The sender must be the item itself; any other sender throws InvalidCastException.
            var item = (ISelectable)sender;
            var eventArgs = new SelectionStateChangedEventArgs(e.Action, item);

            RaiseEvent(SelectionChanged, eventArgs);
        }

        /// <summary>
        /// Raises an event.
        /// </summary>
        /// <typeparam name="TEventArgs">Any object used for the event arguments.</typeparam>
        /// <param name="handler">The event subscribers list,</param>
        /// <param name="e">The event arguments.</param>
        private void RaiseEvent<TEventArgs>(EventHandler<TEventArgs> handler, TEventArgs e) where TEventArgs : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
