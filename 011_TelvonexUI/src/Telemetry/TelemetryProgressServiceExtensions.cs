/*
 * Wraps each IProgressService.ShowProgressAsync overload so that a cancelled operation also
 * reports telemetry under a dialog name the caller gives. Every overload passes its owner, host
 * view model or delay through unchanged. It replaces the operation with a lambda that awaits the
 * caller's operation with the same progress model and token. Only OperationCanceledException,
 * which includes its subclass TaskCanceledException, triggers
 * UserInteractionTelemetry.SendProgressTelemetry, and it is then rethrown so the progress service
 * and the awaiting caller still see the cancellation. Successful runs and any other exception send
 * nothing from here.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.UI.Controls.Progress;
using Telvonex.UI.Mvvm;

namespace Telvonex.UI.Telemetry
{
    /// <summary>
    /// There are twelve overloads, one per owner choice (none, a Window or a host view model) times
    /// delay or no delay, and each of those comes once with a Task operation and once with a
    /// Task&lt;TResult&gt; operation. Each pairs with the ShowProgressAsync overload of the same
    /// shape, so a new service overload needs its own wrapper here to keep telemetry on that path.
    /// </summary>
    public static class TelemetryProgressServiceExtensions
    {
        #region Public Methods

        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, IViewModelBase hostViewModel, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            // The lambda hands the service's model and token straight to the caller's operation,
            // so the operation observes exactly the token the progress service supplies.
            return progressService.ShowProgressAsync(hostViewModel, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    // Telemetry is sent before the exception leaves the wrapper; if
                    // SendProgressTelemetry itself throws, that new exception replaces the
                    // cancellation on its way out.
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    // The bare throw keeps the original exception and stack trace. Swallowing it
                    // here would let the wrapped task finish normally, and the caller could no
                    // longer tell a cancelled run from a completed one.
                    throw;
                }
            });
        }

        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, IViewModelBase hostViewModel, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, delay, async (model, ct) =>
            {
                try
                {
                    // The call to operation sits inside the try, so an OperationCanceledException
                    // thrown synchronously, before the operation's first await, is caught and
                    // reported the same way.
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, Window owner, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                try
                {
                    // In the generic overloads the awaited result is returned unchanged. The catch
                    // needs no return of its own because it always rethrows.
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, IViewModelBase hostViewModel, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    // For example, when the token is cancelled while the operation awaits
                    // Task.Delay(1000, ct), Task.Delay raises TaskCanceledException, and this
                    // catch handles it because that type derives from OperationCanceledException.
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, Window owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, delay, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, Window owner, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(delay, async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// In every overload dialogTelemetryName is the last parameter and comes after the
        /// operation delegate.
        /// </summary>
        public static Task ShowProgressWithTelemetryAsync(this IProgressService progressService, Func<IProgressViewModel, CancellationToken, Task> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(async (model, ct) =>
            {
                try
                {
                    await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, Window owner, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(owner, delay, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, IViewModelBase hostViewModel, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(hostViewModel, delay, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, TimeSpan delay, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(delay, async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }

        /// <summary>
        /// This is the simplest generic form, taking only an operation and a name. Nothing checks
        /// the name, so null or empty strings are passed to telemetry as given.
        /// </summary>
        public static Task<TResult> ShowProgressWithTelemetryAsync<TResult>(this IProgressService progressService, Func<IProgressViewModel, CancellationToken, Task<TResult>> operation, string dialogTelemetryName)
        {
            return progressService.ShowProgressAsync(async (model, ct) =>
            {
                try
                {
                    return await operation(model, ct);
                }
                catch (OperationCanceledException)
                {
                    UserInteractionTelemetry.SendProgressTelemetry(dialogTelemetryName);
                    throw;
                }
            });
        }
        #endregion
    }
}
