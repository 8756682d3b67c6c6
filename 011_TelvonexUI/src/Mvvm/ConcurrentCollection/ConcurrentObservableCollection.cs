/*
 * Keeps a plain list behind a reader-writer lock. Reads run through the lock's Read helper, and
 * changes run through Write, which returns what the notification needs, such as the index or the
 * replaced item. Notify is called only after the lock is left. Select, SelectMany, Where and the
 * two OrderBy methods work on a ToArray snapshot outside the lock, while the predicate overloads
 * of Count, First, Last, Single, Any and All run under the read lock.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using Telvonex.UI.Mvvm.ConcurrentObservableCollection.Private;
using Telvonex.UI.UIDispatcher;

namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    /// <summary>
    /// A list that any thread may read and change under <see cref="SyncLock"/>; its change notifications are raised
    /// on the UI thread through the dispatcher service, after the lock is released.
    /// </summary>
    /// <typeparam name="T">The type of the items.</typeparam>
    public class ConcurrentObservableCollection<T> : IConcurrentObservableCollection<T>
    {
        private readonly List<T> items = new List<T>();
        private readonly IDispatcherService dispatcher;

        public ConcurrentObservableCollection(IDispatcherService dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The lock is exposed so outside code can take the same lock these members use.
        /// </summary>
        public ReaderWriterLock SyncLock { get; } = new ReaderWriterLock();

        /// <summary>
        /// ICollection.Count maps to the Count method, which takes the read lock on each call.
        /// </summary>
        int ICollection<T>.Count => Count();

        public bool IsReadOnly => false;

        public T this[int index]
        {
            get => SyncLock.Read(() => items[index]);
            set
            {
                // The old item is read and overwritten inside one write lock, so the Replace event
                // carries the value actually replaced. An index out of range throws from the list
                // before any notification.
                var oldItem = SyncLock.Write(() =>
                {
                    var old = items[index];
                    items[index] = value;
                    return old;
                });
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, value, oldItem, index));
            }
        }

        public int Count() => SyncLock.Read(() => items.Count);

        public int Count(Func<T, bool> predicate) => SyncLock.Read(() => items.Count(predicate));

        /// <summary>
        /// Only the first item equal to oldItem is replaced; if none is found, nothing changes and
        /// no event is raised.
        /// </summary>
        public void Replace(T oldItem, T newItem)
        {
            var index = IndexOf(oldItem);
            if (index >= 0)
            {
                this[index] = newItem;
            }
        }

        public void AddRange(IEnumerable<T> newItems)
        {
            // The input is enumerated before the lock is taken, so the caller's sequence never
            // runs under the write lock, and if it throws, nothing is added.
            var added = newItems.ToList();
            SyncLock.Write(() => items.AddRange(added));
            // One Reset covers the whole range instead of an Add per item, and it is raised even
            // for an empty range.
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public int IndexOf(T item) => SyncLock.Read(() => items.IndexOf(item));

        public bool Contains(T item) => SyncLock.Read(() => items.Contains(item));

        public bool Contains(Predicate<T> predicate) => SyncLock.Read(() => items.Exists(predicate));

        public bool IsEmpty() => Count() == 0;

        public void CopyTo(T[] array, int arrayIndex) => SyncLock.Read(() => items.CopyTo(array, arrayIndex));

        public IEnumerator<T> GetEnumerator() => new SafeEnumerator<T>(items.GetEnumerator(), SyncLock);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void Add(T item)
        {
            var index = SyncLock.Write(() =>
            {
                items.Add(item);
                // The index is read under the same write lock as the add, so it is this item's
                // slot even if other threads add right after.
                return items.Count - 1;
            });
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        /// <summary>
        /// Sorting works on a snapshot, so the result does not follow later changes to the
        /// collection.
        /// </summary>
        public IOrderedEnumerable<T> OrderBy<TKey>(Func<T, TKey> keySelector) => ToArray().OrderBy(keySelector);

        public IOrderedEnumerable<T> OrderByDescending<TKey>(Func<T, TKey> keySelector) => ToArray().OrderByDescending(keySelector);

        public void Insert(int index, T item)
        {
            SyncLock.Write(() => items.Insert(index, item));
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item, index));
        }

        public void Remove(T item)
        {
            // Only the first equal item is removed; -1 comes back when none is found, and then no
            // event is raised.
            var index = SyncLock.Write(() =>
            {
                var found = items.IndexOf(item);
                if (found >= 0)
                {
                    items.RemoveAt(found);
                }
                return found;
            });
            if (index >= 0)
            {
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
            }
        }

        bool ICollection<T>.Remove(T item)
        {
            // The result is what Contains saw just before Remove ran.
            var contained = Contains(item);
            Remove(item);
            return contained;
        }

        public void RemoveAt(int index)
        {
            var item = SyncLock.Write(() =>
            {
                var removed = items[index];
                items.RemoveAt(index);
                return removed;
            });
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item, index));
        }

        public int RemoveAll(Func<T, bool> predicate)
        {
            var removed = SyncLock.Write(() => items.RemoveAll(item => predicate(item)));
            // A Reset is raised only when at least one item was removed, so a RemoveAll that
            // matches nothing raises no event.
            if (removed > 0)
            {
                Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
            return removed;
        }

        public void Clear()
        {
            SyncLock.Write(() => items.Clear());
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        public void Move(int oldIndex, int newIndex)
        {
            // On [a, b, c], Move(0, 2) takes a out, leaving [b, c], then inserts it at 2, giving
            // [b, c, a]; newIndex counts positions after the removal.
            var item = SyncLock.Write(() =>
            {
                var moved = items[oldIndex];
                items.RemoveAt(oldIndex);
                items.Insert(newIndex, moved);
                return moved;
            });
            // The Move event args take the new index before the old one.
            Notify(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, item, newIndex, oldIndex));
        }

        public T First() => SyncLock.Read(() => items.First());

        public T First(Func<T, bool> predicate) => SyncLock.Read(() => items.First(predicate));

        public T FirstOrDefault() => SyncLock.Read(() => items.FirstOrDefault());

        public T FirstOrDefault(Func<T, bool> predicate) => SyncLock.Read(() => items.FirstOrDefault(predicate));

        public T Last() => SyncLock.Read(() => items.Last());

        public T Last(Func<T, bool> predicate) => SyncLock.Read(() => items.Last(predicate));

        public T LastOrDefault() => SyncLock.Read(() => items.LastOrDefault());

        public T LastOrDefault(Func<T, bool> predicate) => SyncLock.Read(() => items.LastOrDefault(predicate));

        public T Single() => SyncLock.Read(() => items.Single());

        public T Single(Func<T, bool> predicate) => SyncLock.Read(() => items.Single(predicate));

        public T SingleOrDefault() => SyncLock.Read(() => items.SingleOrDefault());

        public T SingleOrDefault(Func<T, bool> predicate) => SyncLock.Read(() => items.SingleOrDefault(predicate));

        public T ElementAtOrDefault(int index) => SyncLock.Read(() => items.ElementAtOrDefault(index));

        public IEnumerable<TResult> Select<TResult>(Func<T, TResult> selector) => ToArray().Select(selector);

        public IEnumerable<TResult> SelectMany<TResult>(Func<T, IEnumerable<TResult>> selector) => ToArray().SelectMany(selector);

        public IEnumerable<T> Where(Func<T, bool> predicate) => ToArray().Where(predicate);

        public bool Any() => !IsEmpty();

        /// <summary>
        /// The predicate runs while the read lock is held, so writers on other threads wait until
        /// it finishes.
        /// </summary>
        public bool Any(Func<T, bool> predicate) => SyncLock.Read(() => items.Any(predicate));

        public bool All(Func<T, bool> predicate) => SyncLock.Read(() => items.All(predicate));

        public IList<T> ToList() => SyncLock.Read(() => items.ToList());

        public T[] ToArray() => SyncLock.Read(() => items.ToArray());

        private void Notify(NotifyCollectionChangedEventArgs e)
        {
            // The event args are built from values taken under the lock, but they are raised by
            // the dispatcher service after the lock is gone, so by then the list may hold further
            // changes.
            dispatcher.DispatchOnUIThread(() =>
            {
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Count"));
                // Item[] is the property name that bindings watch for indexer changes.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Item[]"));
                CollectionChanged?.Invoke(this, e);
            });
        }
    }
}
