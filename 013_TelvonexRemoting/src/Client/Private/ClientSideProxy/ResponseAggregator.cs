/*
 * Merges the per-target result tasks of a call fanned out to several endpoints into one task.
 * AggregateAsync chooses a strategy from T: a single task passes through, object results are only
 * awaited, IDictionary<,> results merge into a Dictionary, and enumerable results merge into a
 * List of the item type; any other type is rejected. The merging strategies share WhenAllAsync,
 * which waits for every task, faults if any failed, cancels if any was cancelled, and otherwise
 * applies the merge. On failure the first exception's Data also carries a task holding the merge
 * of just the calls that succeeded.
 */
using Telvonex.Core.Contracts;
using Telvonex.Remoting.Private.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    internal class ResponseAggregator : IResponseAggregator
    {
        public Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            // A single task needs no merging and keeps its own outcome; this check runs before the
            // type checks, while an empty list goes on to them.
            if (returnValues.Count == 1)
            {
                return returnValues.First();
            }
            else if (typeof(T) == typeof(object))
            {
                return AggregateTaskAsync(returnValues);
            }
            else if (IsDictionary(typeof(T)))
            {
                return AggregateDictionaryAsync(returnValues);
            }
            else if (typeof(T).IsEnumerable())
            {
                return AggregateEnumerableAsync(returnValues);
            }

            throw new InvalidOperationException("Unsupported call return type " + typeof(T));
        }

        private static async Task<T> AggregateTaskAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            Parameter.Requires(typeof(T) == typeof(object));
            // Awaiting WhenAll rethrows a failure, so any failed target faults this task;
            // otherwise the result is default, which is null for object.
            await Task.WhenAll(returnValues);
            return await Task.FromResult<T>(default);
        }

        private static Task<T> AggregateEnumerableAsync<T>(IEnumerable<Task<T>> returnValues)
        {
            return WhenAllAsync<T>(returnValues,
                                (completedTasks, tcs) =>
                                {
                                    tcs.TrySetResult(MergeEnumerable<T>(completedTasks));
                                });
        }

        private static Task<T> AggregateDictionaryAsync<T>(IEnumerable<Task<T>> returnValues)
        {
            return WhenAllAsync<T>(returnValues,
                                (completedTasks, tcs) =>
                                {
                                    tcs.TrySetResult(MergeDictionary<T>(completedTasks));
                                });
        }

        private static Task<TResult> WhenAllAsync<TResult>(IEnumerable<Task> tasks,
                                                           Action<IEnumerable<Task>, TaskCompletionSource<TResult>> setResultAction)
        {
            var tcs = new TaskCompletionSource<TResult>();
            // Second completion source that receives the merge of only the succeeded tasks; the
            // first exception exposes it through SucceededResults.
            var succeededTcs = new TaskCompletionSource<TResult>();
            var taskArray = ToTaskArray(tasks);

            // ContinueWhenAll rejects an empty array, so with no tasks the merge runs at once and
            // yields an empty list or dictionary.
            if (taskArray.Length == 0)
            {
                setResultAction(taskArray, tcs);
            }
            else
            {
                // ExecuteSynchronously runs the continuation on the thread that finished the last
                // task, on the default scheduler, and CancellationToken.None means it cannot be
                // cancelled.
                Task.Factory.ContinueWhenAll(
                    taskArray,
                    (completedTasks) =>
                    {
                        IList<Exception> exceptions = null;
                        IList<Task> succeededTasks = new List<Task>();
                        var cancelled = false;

                        // Each finished task lands in exactly one bucket: faulted, cancelled or
                        // succeeded.
                        foreach (var task in completedTasks)
                        {
                            if (task.IsFaulted)
                            {
                                exceptions = AddExceptions(exceptions, task.Exception);
                            }
                            else if (task.IsCanceled)
                            {
                                cancelled = true;
                            }
                            else
                            {
                                succeededTasks.Add(task);
                            }
                        }

                        // A fault takes precedence over a cancellation, which takes precedence
                        // over success. Example: of three targets, one faults and two succeed; the
                        // combined task faults with that one exception, and its Data entry holds a
                        // task with the two successful results merged.
                        if (exceptions != null && exceptions.Count > 0)
                        {
                            // The task is attached here before succeededTcs completes; it is
                            // completed below, after the main outcome is set.
                            var succeededTasksThatHaveHappenedSoFar = succeededTcs.Task;
                            SetExceptionSucceedResults(exceptions.First(), succeededTasksThatHaveHappenedSoFar);

                            tcs.TrySetException(exceptions);
                        }
                        else if (cancelled)
                        {
                            tcs.TrySetCanceled();
                        }
                        else
                        {
                            SetResultOrException(setResultAction, completedTasks, tcs);
                        }

                        // Runs on every path, so the task stored in the exception's Data always
                        // completes, with either the merged result or the merge's own error.
                        SetResultOrException(setResultAction, succeededTasks, succeededTcs);
                    },
                    CancellationToken.None,
                    TaskContinuationOptions.ExecuteSynchronously,
                    TaskScheduler.Default);
            }
            return tcs.Task;
        }

        /// <summary>
        /// A merge that throws faults its own completion source instead of escaping the
        /// continuation, so the task waiting on it still completes.
        /// </summary>
        private static void SetResultOrException<TResult>(Action<IEnumerable<Task>, TaskCompletionSource<TResult>> setResultAction,
                                                          IEnumerable<Task> tasks, TaskCompletionSource<TResult> target)
        {
            try
            {
                setResultAction(tasks, target);
            }
            catch (Exception ex)
            {
                target.TrySetException(ex);
            }
        }

        private static void SetExceptionSucceedResults<TResult>(Exception exception, Task<TResult> succeededTasks)
        {
            // Stored under the fixed SucceededResults.Key so that code catching the exception can
            // read the partial result.
            exception.Data[SucceededResults.Key] = new SucceededResults<TResult>(succeededTasks);
        }

        private static IList<Exception> AddExceptions(IList<Exception> targetList, Exception exception)
        {
            if (targetList == null)
            {
                targetList = new List<Exception>();
            }

            // Task.Exception is an AggregateException; when it holds exactly one inner error, that
            // error is recorded, and otherwise the aggregate is kept whole.
            if (exception is AggregateException aggregateException)
            {
                targetList.Add(aggregateException.InnerExceptions.Count == 1
                             ? exception.InnerException : exception);
            }
            else
            {
                targetList.Add(exception);
            }

            return targetList;
        }

        private static T MergeEnumerable<T>(IEnumerable<Task> completedTasks)
        {
            // The list's item type comes from GetInnerType of T; elements are copied in task
            // order, then in each result's own order.
            var itemType = typeof(T).GetInnerType();
            var listType = typeof(List<>).MakeGenericType(itemType);

            IList result = (IList) Activator.CreateInstance(listType);

            foreach (Task<T> task in completedTasks)
            {
                // Every task passed in has already succeeded, so Result neither blocks nor throws
                // here.
                foreach (var item in (IEnumerable)task.Result)
                {
                    result.Add(item);
                }
            }

            return (T) result;
        }

        private static T MergeDictionary<T>(IEnumerable<Task> completedTasks)
        {
            var keyType = typeof(T).GetGenericArguments()[0];
            var valueType = typeof(T).GetGenericArguments()[1];
            var dictType = typeof(Dictionary<,>)
                               .MakeGenericType(keyType, valueType);
            var dict = (IDictionary)Activator.CreateInstance(dictType);

            foreach (Task<T> task in completedTasks)
            {
                foreach (DictionaryEntry entry in (IDictionary)task.Result)
                {
                    // Add throws when a key appears in two results; SetResultOrException then
                    // turns that error into a faulted task.
                    dict.Add(entry.Key, entry.Value);
                }
            }

            return (T)dict;
        }

        private static bool IsDictionary(Type type)
        {
            // True only when T is a closed IDictionary<,> itself, not Dictionary<,> or another
            // implementing type.
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>);
        }

        private static Task[] ToTaskArray(IEnumerable<Task> tasks)
        {
            // An input that is already an array is reused without copying.
            return tasks as Task[] ?? tasks.ToArray();
        }
    }
}
