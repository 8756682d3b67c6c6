/*
 * Merges the results of several tasks of one type into a single task, choosing the method by T.
 * For object it waits for all tasks and returns null; for IDictionary<,> it merges into one
 * Dictionary; for any other enumerable it concatenates into one List. In the merging cases,
 * WhenAllAsync waits for every task and faults the result if any task failed, cancels it if any
 * was cancelled, and otherwise applies the merge. When some tasks fail, the merge of the
 * successful ones is attached to the first exception under SucceededResults.Key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;

namespace Telvonex.Remoting.Connection.ClientSide
{
    internal class ResponseAggregator : IResponseAggregator
    {
        /// <summary>
        /// The dictionary test runs before the enumerable one, so IDictionary&lt;K,V&gt; results
        /// take the key-based merge; any other type throws InvalidOperationException.
        /// </summary>
        public Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            if (typeof(T) == typeof(object))
            {
                return AggregateTaskAsync<T>(returnValues);
            }

            if (IsDictionary(typeof(T)))
            {
                return AggregateDictionaryAsync<T>(returnValues);
            }

            if (typeof(T).IsEnumerable())
            {
                return AggregateEnumerableAsync<T>(returnValues);
            }

            throw new InvalidOperationException("Unsupported call return type " + typeof(T));
        }

        /// <summary>
        /// Awaiting Task.WhenAll rethrows the first failure; when every task succeeds, the result
        /// is default(T), which is null for object.
        /// </summary>
        private static async Task<T> AggregateTaskAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            Parameter.Requires(typeof(T) == typeof(object));
            await Task.WhenAll(returnValues);
            return await Task.FromResult(default(T));
        }

        private static Task<T> AggregateEnumerableAsync<T>(IEnumerable<Task<T>> returnValues)
        {
            return WhenAllAsync<T>(
                returnValues, (completedTasks, tcs) =>
                {
                    tcs.TrySetResult(MergeEnumerable<T>(completedTasks));
                });
        }

        private static Task<T> AggregateDictionaryAsync<T>(IEnumerable<Task<T>> returnValues)
        {
            return WhenAllAsync<T>(
                returnValues, (completedTasks, tcs) =>
                {
                    tcs.TrySetResult(MergeDictionary<T>(completedTasks));
                });
        }

        private static Task<TResult> WhenAllAsync<TResult>(IEnumerable<Task> tasks, Action<IEnumerable<Task>, TaskCompletionSource<TResult>> setResultAction)
        {
            var tcs = new TaskCompletionSource<TResult>();
            var succeededTcs = new TaskCompletionSource<TResult>();
            var taskArray = ToTaskArray(tasks);

            // With no tasks, the merge runs at once on the empty array and yields an empty list or
            // dictionary.
            if (taskArray.Length == 0)
            {
                setResultAction(taskArray, tcs);
                return tcs.Task;
            }

            Task.Factory.ContinueWhenAll(
                taskArray,
                completedTasks =>
                {
                    IList<Exception> exceptions = null;
                    var succeededTasks = new List<Task>();
                    var isCanceled = false;

                    foreach (var task in completedTasks)
                    {
                        if (task.IsFaulted)
                        {
                            exceptions = AddExceptions(exceptions, task.Exception);
                        }
                        else if (task.IsCanceled)
                        {
                            isCanceled = true;
                        }
                        else
                        {
                            succeededTasks.Add(task);
                        }
                    }

                    // Faults take precedence over cancellation, so one faulted and one cancelled
                    // task give a faulted result that carries every collected exception.
                    if (exceptions != null && exceptions.Count > 0)
                    {
                        // succeededTcs is attached while still pending and is completed after this
                        // branch with the merge of only the successful tasks. For tasks returning
                        // [1,2], a fault and [3], the caller gets a faulted task whose first
                        // exception carries SucceededResults yielding [1,2,3].
                        var succeededResults = succeededTcs.Task;
                        var exception = exceptions.First();
                        SetExceptionSucceedResults(exception, succeededResults);

                        tcs.TrySetException(exceptions);
                    }
                    else if (isCanceled)
                    {
                        tcs.TrySetCanceled();
                    }
                    else
                    {
                        // A merge failure, such as the same key coming from two dictionaries,
                        // faults the result instead of escaping the continuation.
                        try
                        {
                            setResultAction(completedTasks, tcs);
                        }
                        catch (Exception ex)
                        {
                            tcs.TrySetException(ex);
                        }
                    }

                    // set other succeeded task's result
                    setResultAction(succeededTasks, succeededTcs);
                },
                CancellationToken.None,
                TaskContinuationOptions.ExecuteSynchronously,
                TaskScheduler.Default);

            return tcs.Task;
        }

        private static void SetExceptionSucceedResults<TResult>(Exception exception, Task<TResult> succeededTasks)
        {
            exception.Data[SucceededResults.Key] = new SucceededResults<TResult>(succeededTasks);
        }

        private static IList<Exception> AddExceptions(IList<Exception> targetList, Exception exception)
        {
            if (targetList == null)
            {
                targetList = new List<Exception>();
            }

            // A faulted task reports an AggregateException. When it wraps a single inner
            // exception, that exception is unwrapped so the list holds the real error; several
            // inner exceptions stay together as one entry.
            var aggregateException = exception as AggregateException;
            if (aggregateException != null)
            {
                // when there is only one inner exception, unwrap it
                targetList.Add(aggregateException.InnerExceptions.Count == 1 ? exception.InnerException : exception);
            }
            else
            {
                targetList.Add(exception);
            }

            return targetList;
        }

        /// <summary>
        /// GetInnerType supplies the element type, and items are appended in task order. The cast
        /// back to T succeeds only when T is a type that List of that element implements, such as
        /// IEnumerable&lt;X&gt; or IList&lt;X&gt;.
        /// </summary>
        private static T MergeEnumerable<T>(IEnumerable<Task> completedTasks)
        {
            var innerType = typeof(T).GetInnerType();

            var listType = typeof(List<>).MakeGenericType(innerType);

            var list = (IList)Activator.CreateInstance(listType);

            foreach (var completedTask in completedTasks)
            {
                foreach (var item in (IEnumerable)((Task<T>)completedTask).Result)
                {
                    list.Add(item);
                }
            }

            return (T)list;
        }

        /// <summary>
        /// Key and value types come from T's two generic arguments; IDictionary.Add throws
        /// ArgumentException when the same key appears in two results.
        /// </summary>
        private static T MergeDictionary<T>(IEnumerable<Task> completedTasks)
        {
            var keyType = typeof(T).GetGenericArguments()[0];
            var valueType = typeof(T).GetGenericArguments()[1];

            var dictionaryType = typeof(Dictionary<,>).MakeGenericType(keyType, valueType);

            var dictionary = (IDictionary)Activator.CreateInstance(dictionaryType);

            foreach (var completedTask in completedTasks)
            {
                foreach (DictionaryEntry item in (IDictionary)((Task<T>)completedTask).Result)
                {
                    dictionary.Add(item.Key, item.Value);
                }
            }

            return (T)dictionary;
        }

        private static bool IsDictionary(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>);
        }

        /// <summary>
        /// An array is used as is; any other sequence is copied once so that it is enumerated only
        /// once.
        /// </summary>
        private static Task[] ToTaskArray(IEnumerable<Task> tasks)
        {
            return (tasks as Task[]) ?? tasks.ToArray();
        }
    }
}
