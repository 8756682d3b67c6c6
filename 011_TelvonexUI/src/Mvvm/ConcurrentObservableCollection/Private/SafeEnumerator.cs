/*
 * Holds a reader lock on the shared ReaderWriterLock from construction until Dispose, so
 * enumeration shares access with other readers while writers wait.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Telvonex.UI.Mvvm.ConcurrentObservableCollection.Private
{
    internal class SafeEnumerator<T> : IEnumerator<T>, IEnumerator
    {
        private readonly IEnumerator<T> innerEnumerator;
        private readonly ReaderWriterLock syncLock;

        public SafeEnumerator(IEnumerator<T> innerEnumerator, ReaderWriterLock syncLock)
        {
            // Waits with no timeout; Dispose must run on this thread, as reader locks belong to
            // the acquiring thread.
            syncLock.AcquireReaderLock(Timeout.Infinite);
            this.syncLock = syncLock;
            this.innerEnumerator = innerEnumerator;
        }

        public T Current => innerEnumerator.Current;

        object IEnumerator.Current => Current;

        public void Dispose()
        {
            // Skipping Dispose leaves writers blocked.
            syncLock.ReleaseReaderLock();
        }

        public bool MoveNext()
        {
            return innerEnumerator.MoveNext();
        }

        public void Reset()
        {
            innerEnumerator.Reset();
        }
    }
}
