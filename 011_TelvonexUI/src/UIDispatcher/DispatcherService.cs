/*
 * Runs actions and functions on the thread that owns the WPF Dispatcher captured when a
 * DispatcherService is constructed, either blocking, awaitable or fire-and-forget. Overloads
 * without a priority use DispatcherPriority.Normal, and most Action overloads wrap the action in a
 * function returning null so they can reuse the Func paths. A call made on the owning thread runs
 * inline; a call from any other thread goes through Dispatcher.Invoke or BeginInvoke. Initialize
 * stores the service in a static field that the Instance property returns.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.UI.UIDispatcher
{
    /// <summary>
    /// Sends an action or function to be executed on the UI thread and returns a value, if any, from the executed function
    /// </summary>
    [SingleInstance]
    public class DispatcherService : DispatcherObject, IDispatcherService
    {
        /// <summary>
        /// Set once by Initialize. While it is null, Instance creates a fresh service on each read
        /// and does not store it.
        /// </summary>
        private static IDispatcherService instance;

        #region Constructor

        public DispatcherService()
        {
            // DispatcherObject binds Dispatcher to the thread that constructs the object, so this
            // service dispatches to the UI only if it is built on the UI thread. The context lets
            // SynchronizationContext-based code post to that same dispatcher.
            SynchronizationContext = new DispatcherSynchronizationContext(Dispatcher);
        }
        #endregion

        #region public properties

        public static IDispatcherService Instance
        {
            // Before Initialize, each read returns a new object bound to the reading thread's
            // dispatcher, which is the UI dispatcher only when the read happens on the UI thread.
            get => instance ?? new DispatcherService();
            private set => instance = value;
        }
        
        #endregion

        #region public properties

        /// <summary>
        /// The <see cref="SynchronizationContext"/> of the <see cref="DispatcherService"/>
        /// </summary>
        public SynchronizationContext SynchronizationContext { get; }

        #endregion

        #region public methods

        /// <inheritdoc />
        public void Initialize()
        {
            // A second call fails this requirement because instance is already set, so only the
            // first service initialized becomes Instance.
            Parameter.Requires(instance == null, "Another dispatcher has already been initialized");
            Instance = this;
        }

        /// <inheritdoc />
        public void DispatchOnUIThread(Action action) => DispatchOnUIThread(action, DispatcherPriority.Normal);

        /// <inheritdoc />
        public async Task DispatchOnUIThreadAsync(Action action) => await DispatchOnUIThreadAsync(action, DispatcherPriority.Normal);

        /// <inheritdoc />
        public void DispatchOnUIThread(Action action, DispatcherPriority priority) => DispatchOnUIThread(() =>
        {
            action.Invoke();
            // The null result is thrown away; it exists only so the action can share the
            // Func<TResult> path.
            return null as object;
        }, priority);

        /// <inheritdoc />
        public async Task DispatchOnUIThreadAsync(Action action, DispatcherPriority priority) => await DispatchOnUIThreadAsync(() =>
        {
            action.Invoke();
            return null as object;
        }, priority);

        /// <inheritdoc />
        public TResult DispatchOnUIThread<TResult>(Func<TResult> function) => DispatchOnUIThread(function, DispatcherPriority.Normal);

        /// <inheritdoc />
        public async Task<TResult> DispatchOnUIThreadAsync<TResult>(Func<TResult> function) => await DispatchOnUIThreadAsync(function, DispatcherPriority.Normal);

        /// <inheritdoc />
        public TResult DispatchOnUIThread<TResult>(Func<TResult> function, DispatcherPriority priority)
        {
            try
            {
                return DispatchSync(function, priority);
            }
            catch (TaskCanceledException e)
            {
                // A cancelled dispatch is logged and swallowed, and the caller gets
                // default(TResult), for example null for a reference type or 0 for int. Any other
                // exception propagates.
                Core.Logging.Log.Warn($"Failed to dispatch on UI thread {e}");
            }

            return default;
        }

        /// <inheritdoc />
        public async Task<TResult> DispatchOnUIThreadAsync<TResult>(Func<TResult> function, DispatcherPriority priority) => await DispatchAsync(function, priority);

        /// <inheritdoc />
        public void BeginDispatchOnUIThread(Action action) => BeginDispatchOnUIThread(action, DispatcherPriority.Normal);

        /// <inheritdoc />
        public void BeginDispatchOnUIThread(Action action, DispatcherPriority priority) => Dispatcher.BeginInvoke(action, priority, Array.Empty<object>());

        #endregion

        #region private methods

        private TResult DispatchSync<TResult>(Func<TResult> function, DispatcherPriority priority)
        {
            if (!Dispatcher.CheckAccess())
            {
                // Invoke blocks the calling thread until the function has run on the UI thread at
                // the given priority.
                return Dispatcher.Invoke(function, priority);
            }

            // When the caller is already on the UI thread, the function runs directly, skipping
            // the queue and ignoring the priority.
            return function.Invoke();
        }

        private async Task<TResult> DispatchAsync<TResult>(Func<TResult> function, DispatcherPriority priority)
        {
            if (Dispatcher.CheckAccess())
            {
                // On the UI thread the function runs synchronously and the returned task is
                // already complete; an exception it throws is stored in that task.
                return function.Invoke();
            }

            // Awaiting the DispatcherOperation only waits for the delegate to run, so the
            // function's result or exception travels through this completion source.
            var tcs = new TaskCompletionSource<TResult>();

            // If the function throws, the exception is placed on tcs.Task, so the await below
            // rethrows it to the caller.
            await Dispatcher.BeginInvoke(() =>
            {
                try
                {
                    tcs.SetResult(function.Invoke());
                }
                catch (Exception e)
                {
                    tcs.SetException(e);
                }
            }, priority, Array.Empty<object>());

            return await tcs.Task;
        }

        #endregion


        #region IDispatcherService

        /// <summary>
        /// This explicit interface member forwards to DispatcherObject.CheckAccess, which is true
        /// when the caller is on the dispatcher's thread.
        /// </summary>
        bool IDispatcherService.CheckAccess() => CheckAccess();

        #endregion
    }
}
