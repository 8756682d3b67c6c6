/*
 * Runs a delegate under read or write access to a ReaderWriterLock and respects access the calling
 * thread already holds. If the thread already has enough access, the delegate runs directly, with
 * no extra acquire or release. Otherwise the lock is acquired or upgraded, and the previous state
 * is restored in finally even when the delegate throws. Every wait uses Timeout.Infinite, so a
 * call blocks until access is granted.
 */
using System;
using System.Threading;

// ReSharper disable CheckNamespace
#pragma warning disable 1591

namespace Telvonex.UI.Mvvm.ConcurrentObservableCollection.Private
{
    internal static class ReaderWriterLockExtensions
    {
        //Thread safe read methods. Inspired by https://msdn.microsoft.com/en-us/magazine/cc163352.aspx

        public static TResult Read<TResult>(this ReaderWriterLock syncLock, Func<TResult> action)
        {
            // A held writer lock already covers reading, and a held reader lock is enough.
            // Acquiring and releasing again here would risk dropping the caller's own hold.
            if (syncLock.IsWriterLockHeld || syncLock.IsReaderLockHeld)
                return action();

            syncLock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                return action();
            }
            finally
            {
                syncLock.ReleaseReaderLock();
            }
        }

        public static void Read(this ReaderWriterLock syncLock, Action action)
        {
            if (syncLock.IsWriterLockHeld || syncLock.IsReaderLockHeld)
            {
                action();
            }
            else
            {
                syncLock.AcquireReaderLock(Timeout.Infinite);
                try
                {
                    action();
                }
                finally
                {
                    syncLock.ReleaseReaderLock();
                }
            }
        }

        //Thread safe write methods. Inspired by https://msdn.microsoft.com/en-us/magazine/cc163352.aspx

        public static TResult Write<TResult>(this ReaderWriterLock syncLock, Func<TResult> action)
        {
            if (syncLock.IsWriterLockHeld)
                return action();

            //Some variables for restoring state
            var restoreUpgrade = false;
            var lockCookie = new LockCookie();

            // A thread that holds a reader lock must upgrade rather than request a writer lock.
            // The upgrade releases the reader lock while waiting, so another writer may run before
            // the action does.
            if (syncLock.IsReaderLockHeld)
            {
                restoreUpgrade = true;
                lockCookie = syncLock.UpgradeToWriterLock(Timeout.Infinite);
            }
            else
            {
                syncLock.AcquireWriterLock(Timeout.Infinite);
            }

            //Run the action. Afterwards restore the previous state of the lock
            try
            {
                return action();
            }
            finally
            {
                // The cookie returns the caller's reader lock exactly as it was. Releasing the
                // writer lock instead would leave the caller with no lock at all.
                if (restoreUpgrade)
                    syncLock.DowngradeFromWriterLock(ref lockCookie);

                else
                    syncLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// This is the same acquire, upgrade and restore sequence as the generic overload, for
        /// actions that return nothing.
        /// </summary>
        public static void Write(this ReaderWriterLock syncLock, Action action)
        {
            //Check if the write lock is already acquired
            if (syncLock.IsWriterLockHeld)
            {
                action();
            }
            else
            {
                //Some variables for restoring state
                var restoreUpgrade = false;
                var lockCookie = new LockCookie();

                if (syncLock.IsReaderLockHeld)
                {
                    restoreUpgrade = true;
                    lockCookie = syncLock.UpgradeToWriterLock(Timeout.Infinite);
                }
                else
                {
                    syncLock.AcquireWriterLock(Timeout.Infinite);
                }

                //Run the action. Afterwards restore the previous state of the lock
                try
                {
                    action();
                }
                finally
                {
                    if (restoreUpgrade)
                        syncLock.DowngradeFromWriterLock(ref lockCookie);

                    else
                        syncLock.ReleaseWriterLock();
                }
            }
        }
    }
}
