/*
 * Declares a list contract that also raises property and collection change notifications and hands
 * out a ReaderWriterLock. Many IList<T> members are redeclared with new, and common LINQ queries
 * appear as instance methods. C# prefers instance methods over extension methods, so calls such as
 * Where, First or ToList on a variable of this interface type bind to these members rather than to
 * System.Linq.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Telvonex.UI.Mvvm.ConcurrentCollection
{
    /// <summary>
    /// Define behavior of ConcurrentObservableCollection in what it
    /// adds to normal IList, and IObservableCollection
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IConcurrentObservableCollection<T> : IList<T>, INotifyPropertyChanged, INotifyCollectionChanged
    {
        ReaderWriterLock SyncLock { get; }

        new T this[int index] { get; set; }

        // Extensions for IEnumerable
        int Count();
        /// <summary>
        /// Both Count overloads are methods and sit beside the Count property inherited from
        /// ICollection&lt;T&gt;.
        /// </summary>
        int Count(Func<T, bool> predicate);
        void Replace(T oldItem, T newItem);
        void AddRange(IEnumerable<T> items);

        new int IndexOf(T item);
        new bool Contains(T item);
        bool Contains(Predicate<T> predicate);
        bool IsEmpty();

        new void CopyTo(T[] array, int arrayIndex);
        new IEnumerator<T> GetEnumerator();

        new void Add(T item);
        /// <summary>
        /// Returning IOrderedEnumerable keeps ThenBy chaining available on the result.
        /// </summary>
        IOrderedEnumerable<T> OrderBy<TKey>(Func<T, TKey> keySelector);
        IOrderedEnumerable<T> OrderByDescending<TKey>(Func<T, TKey> keySelector);


        new void Insert(int index, T item);
        /// <summary>
        /// Hides the bool-returning IList&lt;T&gt;.Remove with a void one, so an implementer still
        /// has to supply the bool version as well, for example explicitly.
        /// </summary>
        new void Remove(T item);
        new void RemoveAt(int index);
        int RemoveAll(Func<T, bool> predicate);
        new void Clear();

        void Move(int oldIndex, int newIndex);

        T First();
        T First(Func<T, bool> predicate);
        T FirstOrDefault();
        T FirstOrDefault(Func<T, bool> predicate);

        T Last();
        T Last(Func<T, bool> predicate);
        T LastOrDefault();
        T LastOrDefault(Func<T, bool> predicate);


        T Single();
        T Single(Func<T, bool> predicate);
        T SingleOrDefault();
        T SingleOrDefault(Func<T, bool> predicate);

        T? ElementAtOrDefault(int index);


        IEnumerable<TResult> Select<TResult>(Func<T, TResult> selector);
        IEnumerable<TResult> SelectMany<TResult>(Func<T, IEnumerable<TResult>> selector);

        IEnumerable<T> Where(Func<T, bool> predicate);


        bool Any();
        bool Any(Func<T, bool> predicate);
        bool All(Func<T, bool> predicate);

        IList<T> ToList();
        T[] ToArray();
    }
}
