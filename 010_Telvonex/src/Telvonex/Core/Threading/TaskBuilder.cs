namespace Telvonex.Core.Threading
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;
    using global::System.Text;
    using global::System.Threading;
    using global::System.Threading.Tasks;

    /// <summary>
    /// <para>
    /// Provides methods for conveniently building a Task from several sources.
    /// </para>
    /// <para>
    /// NOTE that tasks built with these methods are not invoker aware:
    /// <br/>
    /// e.g. if  they are faulted, they will be silent about it -- unless ofcourse the subscriber(s)
    /// explicitly observe the task by awaiting (and handling) or using the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> method.
    /// </para>
    /// </summary>
    public static class TaskBuilder
    {
        #region >> Signal Task <<

        /// <summary>
        /// Creates a Task instance and Signals the desired result.
        /// </summary>
        /// <typeparam name="TResult">Type of the value returned by the method signaled by this instance</typeparam>
        /// <param name="resultValue">supposed result of the Signaled <see cref="Task{TResult}"/> method</param>
        /// <returns>
        /// A Task instance with the <see cref="Task{TResult}.Result">Signaled Result</see> set to <paramref name="resultValue"/>
        /// </returns>
        /// <remarks>
        /// <see cref="FromResult{TResult}(TResult)"/> would only be affective if the returned Task is also awaited.
        /// Again, the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> may be used to make sure the Task doesn't silence any error
        /// </remarks>
        public static Task<TResult> FromResult<TResult>(TResult resultValue)
        {
            // The source is created and completed on the spot, so the returned task is already
            // finished when the caller gets it and awaiting it never yields.
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetResult(resultValue);
            return tcs.Task;
        }

        /// <summary>
        /// Creates a Non-Signaling Task instance does nothing, except return true on the Task.IsCompleted property.
        /// </summary>
        /// <remarks>
        /// Implies that the Task instance returned has
        /// <para>IsCompleted property set to true; this is useful in scenarios where the method has nothing to return, but it doesn't do any long operation, and shouldn't block entry</para>
        /// <para>IsCanceled property set to false</para>
        /// <para>IsFaulted Property set to false</para>
        /// <para>It has no <see cref="Exception"/></para>
        /// <para>
        /// <see cref="FromResult"/> would only be affective if the returned Task is also awaited.
        /// Again, the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> may be used to make sure the Task doesn't silence any error
        /// </para>
        /// </remarks>
        public static Task FromIsCompleted()
        {
            // Hands back a Task<object> whose result is null; callers that only see the base Task
            // type cannot tell it apart from any other completed task.
            return FromResult<object>(null);
        }

        /// <summary>
        /// Creates a Task instance and Signals an Exception
        /// </summary>
        /// <param name="exception">exception that should be stored in the Task</param>
        /// <returns>
        /// <para>
        /// a Task instance with the following properties:
        /// </para>
        /// <para>
        /// <see cref="Task.IsCanceled"/> == <code>false</code>
        /// </para>
        /// <para>
        /// <see cref="Task.IsCompleted"/> == <code>true</code>
        /// </para>
        /// <para>
        /// <see cref="Task.IsFaulted"/> == <code>true</code>
        /// </para>
        /// <para>
        /// <see cref="Task.Exception"/> = <paramref name="exception"/>
        /// </para>
        /// </returns>
        /// <remarks>
        /// The exception in this Task object would never be published if the Task isn't awaited and the <see cref="Task.Exception"/> property not examined.
        /// Again, the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> may be used to make sure the Task doesn't silence any error
        /// </remarks>
        public static Task<TResult> FromException<TResult>(Exception exception)
        {
            // The task faults immediately with the given exception; nothing observes it here, so
            // the failure stays silent unless the caller awaits the task or reads its Exception.
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetException(exception);
            return tcs.Task;
        }

        /// <see cref="FromException{TResult}(Exception)"/> for more information on behaviour of return value.
        public static Task FromException(Exception exception)
        {
            // Reuses the typed overload with object; the caller only sees the base Task, so the
            // object result type is never exposed.
            return FromException<object>(exception);
        }

        /// <summary>
        /// Creates a Task instance that is already marked as canceled
        /// </summary>
        /// <returns>
        /// Task instance with the <see cref="Task.IsCanceled"/> property set to true.
        /// </returns>
        /// <remarks>
        /// The cancellation status of this Task object would never be published if the Task isn't awaited and the <see cref="Task.IsCanceled"/> property not examined.
        /// Again, the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> may be used to make sure the Task doesn't silence any error
        /// </remarks>
        public static Task<TResult> FromIsCanceled<TResult>()
        {
            // Marks the task canceled before returning it; awaiting it throws a
            // TaskCanceledException, while IsFaulted stays false.
            var tcs = new TaskCompletionSource<TResult>();
            tcs.SetCanceled();
            return tcs.Task;
        }

        /// <see cref="FromIsCanceled{TResult}"/> for more information on behaviour
        public static Task FromIsCanceled()
        {
            // Same as the typed overload, with object as the hidden result type.
            return FromIsCanceled<object>();
        }

        /// <summary>
        /// <para>
        /// Creates a Task instance and signals its completion by execution outcome of <paramref name="resultFunction"/>.
        /// </para>
        /// <para>
        /// An example:
        /// </para>
        /// <code>
        /// return <see cref="TaskBuilder"/>.FromResultFunction(()=> CalculatePi(radius));
        /// </code>
        /// </summary>
        /// <typeparam name="TResult">Type of the result signaled by the returned Task object</typeparam>
        /// <param name="resultFunction">Function that obtains the signal for the completion of the returned Task instance</param>
        /// <returns>
        /// <para>
        /// A Task instance, such that:
        /// </para>
        /// <para>
        /// <see cref="Task.IsCompleted"/> = <code>true</code> immediately the outcome from <paramref name="resultFunction"/> is obtained
        /// </para>
        /// <para>
        /// <see cref="Task{TResult}.Result"/> = value of the outcome from the execution of <paramref name="resultFunction"/>
        /// </para>
        /// </returns>
        /// <remarks>
        /// <see cref="FromResultFunction{TResult}"/> would only be affective if the returned Task is also awaited.
        /// Again, the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> may be used to make sure the Task doesn't silence any error
        /// </remarks>
        public static Task<TResult> FromResultFunction<TResult>(Func<TResult> resultFunction)
        {
            // The function runs synchronously on the calling thread inside TrySetOutcome, so any
            // slow work in it blocks the caller before the task is returned.
            var tcs = new TaskCompletionSource<TResult>();
            tcs.TrySetOutcome(resultFunction);
            return tcs.Task;
        }

        /// <summary>
        /// <para>
        /// Creates a Task instance and signals its completion by execution outcome of <paramref name="method"/>.
        /// </para>
        /// <para>
        /// An example:
        /// </para>
        /// <code>
        /// return <see cref="TaskBuilder"/>.FromResultAction(()=> this.ResetState(obj));
        /// </code>
        /// </summary>
        /// <param name="method">Method that obtains the signal for the completion of the returned Task instance</param>
        /// <returns>
        /// <para>
        /// A Task instance, such that:
        /// </para>
        /// <para>
        /// <see cref="Task.IsCompleted"/> = <code>true</code> immediately the method "<paramref name="method"/>" is done executing
        /// </para>
        /// <para><![CDATA[
        /// <see cref="Task{TResult}.Result"/> = <code>null</code>>
        /// ]]></para>
        /// </returns>
        /// <remarks>
        /// <see cref="FromResultAction"/> would only be affective if the returned Task is also awaited.
        /// Again, the <see cref="CrashOnFaultedTaskExtensions.CrashOnFaulted(Task)">CrashOnFaulted</see> may be used to make sure the Task doesn't silence any error
        /// </remarks>
        public static Task FromResultAction(Action method)
        {
            // Wraps the action so it returns null, which lets the action path reuse the function
            // path and its outcome handling.
            return FromResultFunction(() => { method(); return (object)null; });
        }
        #endregion


        #region >> Delay Task <<
        /// <summary>
        /// Builds a Task that completes after the period in milliseconds has elapsed.
        /// </summary>
        /// <param name="millisecondsTimeout">The number of milliseconds to wait before completing the returned Task, or TimeoutInfinite (-1) to wait indefinitely.</param>
        /// <returns>A Task that represents the time delay</returns>
        /// <remarks>
        /// <para>As far as possible, avoid blocking the UI thread since this would freeze up the UI</para>
        /// <code>
        /// TaskBuilder.Delay(3000).ContinueWith(delegate
        /// {
        ///     // This cb code will be executed in a ThreadPool thread as soon as 3 seconds elapses
        ///     MessageBox.Show("3 secs have elapsed!");
        /// });
        /// </code>
        /// </remarks>
        public static Task Delay(int millisecondsTimeout)
        {
            // Converts milliseconds to a TimeSpan and forwards; for example 3000 becomes a
            // TimeSpan of three seconds.
            return Delay(TimeSpan.FromMilliseconds(millisecondsTimeout));
        }

        /// <inheritdoc cref="Delay(int)"/>
        public static Task Delay(int millisecondsTimeout, CancellationToken token = default(CancellationToken))
        {
            // Same conversion as the overload above, but also passes the token on so the wait can
            // be canceled.
            return Delay(TimeSpan.FromMilliseconds(millisecondsTimeout), token);
        }

        /// <inheritdoc cref="Delay(int)"/>
        public static Task Delay(TimeSpan timeout, CancellationToken token = default(CancellationToken))
        {
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();

            // Uses TrySetCanceled rather than SetCanceled so it does not throw if the timer has
            // already completed the task, and the same holds the other way round.
            var registration = token.Register(()=> tcs.TrySetCanceled());

            // A period of TimeSpan.Zero makes the timer fire only once after the timeout; the
            // callback uses TrySetResult so a cancellation that arrives first still wins.
            var timer = new Timer(_ => tcs.TrySetResult(null), null, timeout, TimeSpan.Zero);

            // The continuation disposes the timer however the task ends, and it also keeps the
            // timer referenced until then. Unwrap turns the Task<Task> back into one task that
            // carries the same outcome.
            return tcs.Task.ContinueWith(task => { timer.Dispose(); registration.Dispose(); return task;}).Unwrap();
        }
        #endregion


        #region >> Typed Vs. Non-Generic (Void) Tasks <<

        /// <summary>
        /// <para>
        /// Builds a <see cref="Task{TResult}"/> of <see cref="object"/> out of the <see cref="Task"/> passed in as <paramref name="task"/>
        /// </para>
        /// <para>
        /// This is useful in Tasks scenarios where you want a mechanism to type-blindly handle <see cref="Task"/> outcomes,
        /// the scenario where <paramref name="task"/> is your input.
        /// </para>
        /// <para>
        /// NOTE:
        /// This method is not concerned with the Exception or Result outcome of the <paramref name="task"/> it builds,
        /// so the return value should be monitored and it shouldn't be left to slip into garbage.
        /// </para>
        /// </summary>
        /// <param name="task">
        /// The <see cref="Task"/> which we're building a typed Task out of.
        /// </param>
        /// <returns>A <see cref="Task{TResult}"/> that mirrors the operation outcome of <paramref name="task"/></returns>
        static public Task<object> TypedTaskFromTask(this Task task)
        {
            var taskCompletionSource = new TaskCompletionSource<object>();

            // Copies whatever outcome the source task reaches (result, fault or cancel) into the
            // new task, so the returned task ends the way the source task ends.
            taskCompletionSource.TrySetOutcome(task);

            return taskCompletionSource.Task;

        }
        #endregion

    }
}
