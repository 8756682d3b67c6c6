/*
 * Provides an attached SelectedItems property that keeps a view-model ObservableCollection and a
 * ListBox's own SelectedItems in step in both directions. Setting the property clears the
 * collection and hooks SelectionChanged, which copies the user's selection into the collection. It
 * also hooks the collection's CollectionChanged, which copies changes back to the list. A per-list
 * entry in UpdatingSelectedItems stops each direction from echoing the other. Handlers are kept in
 * static dictionaries keyed by list and by window, and are removed when the property is replaced
 * or the hosting window closes.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Specialized;
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.Logging;

namespace Telvonex.UI.Mvvm
{
    public static class ListBoxBehaviors
    {
        /// <summary>
        /// Registered with OnSelectedItemsChanged as its change callback, so every assignment runs
        /// the subscribe and cleanup logic.
        /// </summary>
        public static readonly DependencyProperty SelectedItemsProperty =
            DependencyProperty.RegisterAttached("SelectedItems", typeof(ObservableCollection<object>), typeof(ListBoxBehaviors), new PropertyMetadata(OnSelectedItemsChanged));

        public static ObservableCollection<object>? GetSelectedItems(DependencyObject target)
        {
            return target.GetValue(SelectedItemsProperty) as ObservableCollection<object>;
        }

        public static void SetSelectedItems(DependencyObject target, ObservableCollection<object> value)
        {
            target.SetValue(SelectedItemsProperty, value);
        }

        /// <summary>
        /// A list has a key here while its selection is being synchronised; the guards test only
        /// whether the key is present, not the bool.
        /// </summary>
        private static readonly Dictionary<ListBox, bool> UpdatingSelectedItems = new Dictionary<ListBox, bool>();
        /// <summary>
        /// Dictionary.Add throws on a duplicate list, so a list's entry must be removed before a
        /// new collection is attached.
        /// </summary>
        private static readonly Dictionary<ListBox, NotifyCollectionChangedEventHandler> NotifyCollectionChangedEventHandlers = new Dictionary<ListBox, NotifyCollectionChangedEventHandler>();
        /// <summary>
        /// The Closed handlers registered per window, combined, so every bound list in it gets
        /// cleaned up on close.
        /// </summary>
        private static readonly Dictionary<Window, EventHandler> ClosedEventHandlers = new Dictionary<Window, EventHandler>();

        private static void OnSelectedItemsChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var listBox = target as ListBox;

            if (listBox == null)
            {
                return;
            }

            var selectedItems = GetSelectedItems(target);

            if (e.NewValue != null && selectedItems != null)
            {
                listBox.SelectionChanged += ListBox_SelectionChanged;

                SubscribeToClosedEvent(listBox, selectedItems);
            }
            else
            {
                listBox.SelectionChanged -= ListBox_SelectionChanged;
            }

            // The old collection's handler is detached first, which frees the list's key for the
            // Add below.
            if (e.OldValue != null)
            {
                var oldSelectedItems = (ObservableCollection<object>)e.OldValue;

                CleanUpNotifyCollectionChangedEventHandlers(listBox, oldSelectedItems);
            }

            if (selectedItems == null)
            {
                return;
            }

            // Clear runs before the new handler is attached, so its Reset does not reach the list,
            // and the list's current selection is not copied in.
            selectedItems.Clear();

            NotifyCollectionChangedEventHandler notifyCollectionChangedEventHandler = (sender, notifyCollectionChangedEventArgs) => SelectedItemsCollectionChanged(selectedItems, listBox, notifyCollectionChangedEventArgs);

            selectedItems.CollectionChanged += notifyCollectionChangedEventHandler;

            NotifyCollectionChangedEventHandlers.Add(listBox, notifyCollectionChangedEventHandler);
        }

        private static void CleanUpNotifyCollectionChangedEventHandlers(ListBox listBox, ObservableCollection<object> selectedItems)
        {
            if (NotifyCollectionChangedEventHandlers.TryGetValue(listBox, out var eventHandler))
            {
                selectedItems.CollectionChanged -= eventHandler;

                NotifyCollectionChangedEventHandlers.Remove(listBox);
            }
        }

        private static void SubscribeToClosedEvent(ListBox listBox, ObservableCollection<object> selectedItems)
        {
            // The window may be null when the list is used before it is shown; then the
            // subscription waits until the list is loaded.
            var currentWindow = Window.GetWindow(listBox);

            // Il est possible que l'objet soit créé et utiliser avant d'être montrer à l'utilisateur.
            // Donc, Il peut y'avoir une fenêtre null.

            if (currentWindow == null)
            {
                // The Loaded handler removes itself before retrying so it runs once, and the retry
                // defers again if the window is still missing.
                RoutedEventHandler? loadedHandler = null;
                loadedHandler = (sender, eventArgs) =>
                {
                    listBox.Loaded -= loadedHandler;
                    SubscribeToClosedEvent(listBox, selectedItems);
                };
                listBox.Loaded += loadedHandler;
                return;
            }

            // At close time the collection attached then is preferred, with the captured one used
            // if the property has since been cleared.
            EventHandler closedEventHandler = (sender, eventArgs) => HandleWindowClosed(currentWindow, listBox, GetSelectedItems(listBox) ?? selectedItems);

            currentWindow.Closed += closedEventHandler;

            // Combining with + keeps the handlers of lists added earlier; a plain assignment would
            // drop them and leave their Closed subscriptions in place.
            ClosedEventHandlers[currentWindow] = ClosedEventHandlers.TryGetValue(currentWindow, out var existingHandler)
                ? existingHandler + closedEventHandler
                : closedEventHandler;
        }

        /// <summary>
        /// The first handler to fire unsubscribes every handler stored for the window. The Closed
        /// event still runs its snapshot of handlers, so the other lists are cleaned up during the
        /// same close and find the window entry already gone.
        /// </summary>
        private static void HandleWindowClosed(Window window, ListBox listBox, ObservableCollection<object> selectedItems)
        {
            CleanUpNotifyCollectionChangedEventHandlers(listBox, selectedItems);

            if (ClosedEventHandlers.TryGetValue(window, out var eventHandler))
            {
                foreach (var handler in eventHandler.GetInvocationList())
                {
                    window.Closed -= (EventHandler)handler;
                }

                ClosedEventHandlers.Remove(window);
            }
        }

        private static void SelectedItemsCollectionChanged(IEnumerable<object> selectedItems, ListBox listBox, NotifyCollectionChangedEventArgs e)
        {
            // Returns while this list is already being updated, so items written to the list here
            // are not copied straight back by ListBox_SelectionChanged.
            if (UpdatingSelectedItems.ContainsKey(listBox))
            {
                return;
            }

            UpdatingSelectedItems.Add(listBox, true);

            try
            {
                // A Reset, such as from Clear, carries no item lists, so the selection is rebuilt
                // from the whole collection.
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    listBox.SelectedItems.Clear();

                    foreach (var item in selectedItems)
                    {
                        listBox.SelectedItems.Add(item);
                    }

                    return;
                }

                // Removals come before additions, so a Replace, which carries both, ends with only
                // the new item selected.
                if (e.OldItems != null)
                {
                    foreach (var item in e.OldItems)
                    {
                        listBox.SelectedItems.Remove(item);
                    }
                }

                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        listBox.SelectedItems.Add(item);
                    }

                    return;
                }
            }
            finally
            {
                UpdatingSelectedItems.Remove(listBox);
            }
        }

        private static void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listBox = sender as ListBox;

            if (listBox == null)
            {
                return;
            }

            var selectedItems = GetSelectedItems(listBox);

            if (selectedItems == null)
            {
                return;
            }

            if (UpdatingSelectedItems.ContainsKey(listBox))
            {
                return;
            }

            UpdatingSelectedItems.Add(listBox, true);

            try
            {
                // Maps each collection item to its index; a duplicate or null item makes Add throw
                // an ArgumentException, which the catch below handles.
                var selectedItemsLookupTable = new Dictionary<object, int>();

                for (var i = 0; i < selectedItems.Count; i++)
                {
                    selectedItemsLookupTable.Add(selectedItems[i], i);
                }

                foreach (var item in e.AddedItems)
                {
                    if (!selectedItemsLookupTable.ContainsKey(item))
                    {
                        selectedItems.Add(item);
                    }
                }

                // The indexes come from the table built before the appends above, so they stay
                // valid, and descending order keeps lower indexes from shifting. Example: removing
                // the items at 1 and 3 deletes 3 first, then 1.
                var removedIndexes = e.RemovedItems
                    .Cast<object>()
                    .Where(removedItem => selectedItemsLookupTable.ContainsKey(removedItem))
                    .Select(removedItem => selectedItemsLookupTable[removedItem])
                    .OrderByDescending(index => index);

                foreach (var removedIndex in removedIndexes)
                {
                    selectedItems.RemoveAt(removedIndex);
                }

            }
            catch (ArgumentException ex)
            {
                Log.Warn("Exception thrown in ListBox_SelectionChanged");

                // Should occur only on design time
            }
            finally
            {
                UpdatingSelectedItems.Remove(listBox);
            }
        }
    }
}
