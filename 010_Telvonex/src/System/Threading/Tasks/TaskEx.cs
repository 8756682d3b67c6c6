/*
 * Static pass-throughs that forward each call unchanged to the Task method with the same name and
 * arguments, so code written against TaskEx builds on Task itself.
 */
namespace System.Threading.Tasks
{
    /// <summary>The task helpers of the .NET 4.0 era, passed on to <see cref="Task"/>.</summary>
    public static class TaskEx
    {
        public static Task Run(Action action, CancellationToken cancellationToken = default) => Task.Run(action, cancellationToken);

        public static Task<TResult> Run<TResult>(Func<TResult> function, CancellationToken cancellationToken = default) => Task.Run(function, cancellationToken);

        /// <summary>
        /// A default token never cancels, so the delay always runs its full length.
        /// </summary>
        public static Task Delay(TimeSpan delay, CancellationToken cancellationToken = default) => Task.Delay(delay, cancellationToken);

        public static Task Delay(int millisecondsDelay, CancellationToken cancellationToken = default) => Task.Delay(millisecondsDelay, cancellationToken);

        public static Task<TResult> FromResult<TResult>(TResult result) => Task.FromResult(result);
    }
}
