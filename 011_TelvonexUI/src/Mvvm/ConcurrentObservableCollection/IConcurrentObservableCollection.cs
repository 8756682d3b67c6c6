using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace Telvonex.UI.Mvvm.ConcurrentObservableCollection
{
    /// <summary>
    /// A strongly-typed, general-purpose observable collection that allows for notification on both add/remove,
    /// and property value-change in the items contained in the collection. Basically, if any of the items in this
    /// collection notifies of property-change, then this collection reports that it changed (i.e it fires its CollectionChanged event).
    /// <para>
    /// Also guarantees thread-safety on both modification and reading/enumeration of the collection's content.
    /// Thread safety is acheived via the public property SyncLock, which gets the shared lock for all the
    /// operations on the collection, so you could opt for calling in-frequent operations within the lock provided
    /// by this object. Altenatively, you can also opt for a lock-free collection by popularly using forms like
    /// <code>
    /// var clone = collection.ToArray(); // observable collection, or array-style copy mechanism
    /// foreach (var item in clone)
    /// {
    ///     //yada-yada-yada.
    /// }
    /// </code>
    /// </para>
    /// </summary>
    public interface IConcurrentObservableCollection<T> : IList<T>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        /// <summary>
        /// Gets the ReaderWriterLock object used to synchronize access to the List interface
        /// </summary>
        ReaderWriterLock SyncLock { get; }

        /// <summary>
        /// Number of items in this collection
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Gets or sets the item at at the supplied index
        /// </summary>
        T this[int index] { get; set; }

        /// <summary>
        /// Replace an item in the collection with a new item.
        /// </summary>
        void Replace(T oldItem, T newItem);

        /// <summary>
        /// Add a collection of new items to this collection.
        /// </summary>
        /// <param name="items">The new items to add.</param>
        void AddRange(IEnumerable<T> items);

        /// <summary>
        /// Uses the EqualityComparer for T to find the index of the given item
        /// </summary>
        int IndexOf(T item);

        /// <summary>
        /// Determines whether the supplied item is contained within this collection,
        /// Uses the EqualityComparer for T to determine whether the item is contained within this collection or not
        /// </summary>
        bool Contains(T item);

        /// <summary>
        /// Copies the content of this collection to the supplied array starting at the supplied array index
        /// </summary>
        void CopyTo(T[] array, int arrayIndex);

        /// <summary>
        /// Gets an enumerator that enumerates the content of this object
        /// </summary>
        new IEnumerator<T> GetEnumerator();

        /// <summary>
        /// Add a new item
        /// </summary>
        void Add(T item);

        /// <summary>
        /// Insert a new item at a specific index in the collection
        /// </summary>
        void Insert(int index, T item);

        /// <summary>
        /// Removes the first occurrence of a specific object from this collection.
        /// Uses the default equality comparer for T to determine the existence of the passed
        /// item within this collection.
        /// </summary>
        void Remove(T item);

        /// <summary>
        /// Removes the item at the specified index of this collection
        /// </summary>
        void RemoveAt(int index);

        /// <summary>
        /// Removes all items from the ObservableCollection.
        /// </summary>
        void Clear();

        /// <summary>
        /// Moves the item at the specified index to a new location in the collection.
        /// </summary>
        /// <param name="oldIndex">The zero-based index specifying the location of the item to be moved.</param>
        /// <param name="newIndex">The zero-based index specifying the new location of the item.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="oldIndex"/> or <paramref name="newIndex"/> is greater than or equal to the number of elements in the source collection.
        /// </exception>
        void Move(int oldIndex, int newIndex);
    }
}
