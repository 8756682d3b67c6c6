namespace Telvonex.Remoting.Private.ClientSide.Private
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Remoting.Common;
    using Telvonex.Remoting.Private.Common;

    /// <summary>
    /// Combines the per-target tasks of one call into a single task, picking the merge from the
    /// declared return type T.
    /// </summary>
    internal class ResponseAggregator : IResponseAggregator
    {
        public Task<T> AggregateAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            Type type = typeof(T);
            /*
                Aggregation rules:
                1) A call that returns an Task<object> is assumed to be a
                    a void call; hence its return is Task<void>
                2) For a call with an enumerable return, any agreegation 
                    should merge all elements (of succeeded results) into
                    a single element of the same type as T (i.e. an enumerable)
                3) For a call with a dictionary return type, any aggregation
                    should merge all dictionaries into a single dictionary
             
             */
            if (type == typeof(object))
            {
                // An object return is treated as a void call: all tasks are awaited and the result
                // is always null.
                return AggregateTaskAsync<T>(returnValues);
            }
            else if (IsDictionary(type))
            {
                // Dictionaries are checked before enumerables because IDictionary<K,V> is also
                // enumerable; checked the other way round it would be merged as a list of pairs.
                return AggregateDictionaryAsync<T>(returnValues);
            }
            else if (type.IsEnumerable())
            {
                return AggregateEnumerableAsync<T>(returnValues);
            }
            else throw new InvalidOperationException("Unsupported call return type " + typeof(T));
        }

        private static async Task<T> AggregateTaskAsync<T>(IReadOnlyList<Task<T>> returnValues)
        {
            Parameter.Requires(typeof(T) == typeof(object));
            // Task.WhenAll rethrows on the first fault or cancellation, and no partial results are
            // attached on this path.
            await Task.WhenAll(returnValues);

            T nullValue = await Task.FromResult<T>((T)(object)null);
            return nullValue;
        }

        /// <summary>
        /// Aggregates results into a list of all results
        /// </summary>
        private static Task<T> AggregateEnumerableAsync<T>(IEnumerable<Task<T>> returnValues)
        {
            return WhenAllAsync<T>(returnValues, (completedTasks, tcs) =>
            {
                T aggregatedResult = MergeEnumerable<T>(completedTasks);
                tcs.TrySetResult(aggregatedResult);

            });
        }

        /// <summary>
        /// Aggregates disctionaries into one dictionary
        /// </summary>
        private static Task<T> AggregateDictionaryAsync<T>(IEnumerable<Task<T>> returnValues)
        {
            return WhenAllAsync<T>(returnValues, (completedTasks, tcs) =>
            {
                T aggregatedResult = MergeDictionary<T>(completedTasks);
                tcs.TrySetResult(aggregatedResult);

            });
        }

        /// <summary>
        /// Returns a task that strictly waits for all tasks to complete 
        /// before returning a result. Unlike <see cref="Task.WhenAll{TResult}(IEnumerable{Task{TResult}})"/>,
        /// even when one of the tasks fails or gets cancelled, this task will wait for all
        /// tasks to complete. Afterwards, if all tasks succeeded, it sets the return
        /// value of the result by invoking <paramref name="setResultAction"/>. Otherwise;
        /// if <b>at least</b> one task faulted, the faulting exceptions are combined into
        /// an <see cref="AggregateException"/>. Otherwise, the task is set as cancelled.
        /// </summary>
        private static Task<TResult> WhenAllAsync<TResult>(IEnumerable<Task> tasks, Action<IEnumerable<Task>, TaskCompletionSource<TResult>> setResultAction)
        {
            // tcs is what the caller observes. succeededTcs receives a merge of only the
            // successful tasks and is attached to the first exception, so partial results can
            // still be read after a fault.
            TaskCompletionSource<TResult> tcs = new TaskCompletionSource<TResult>(),
                                      succeededTcs = new TaskCompletionSource<TResult>();

            Task[] taskArray = ToTaskArray(tasks);

            // ContinueWhenAll rejects an empty array, so zero tasks are merged directly. This
            // yields an empty list or dictionary.
            if (taskArray.Length == 0)
            {
                setResultAction(taskArray, tcs);
            }else
            {
                // With CancellationToken.None the continuation always runs, and it runs inline on
                // whichever thread completes the last task.
                Task.Factory.ContinueWhenAll(taskArray, (completedTasks) =>
                {
                    IList<Exception> exceptions = null;
                    IList<Task> succeededTaskList = new List<Task>();
                    bool hasCancelled = false;
                    
                    foreach (var task in completedTasks)
                    {
                        // Faults take precedence over cancellation: one faulted and one cancelled
                        // task give a faulted result.
                        if (task.IsFaulted) exceptions = AddExceptions(exceptions, task.Exception);
                        else if (task.IsCanceled) hasCancelled = true;
                        else succeededTaskList.Add(task);
                    }

                    if (exceptions != null && exceptions.Count > 0)
                    {
                        Task<TResult> succeedResult = succeededTcs.Task;

                        // The exception carries a task that is completed only at the end of this
                        // continuation, so readers must await it rather than read Result.
                        SetExceptionSucceedResults(exceptions.First(), succeedResult);
                        tcs.TrySetException(exceptions);
                    }
                    else if (hasCancelled)
                    {
                        tcs.TrySetCanceled();
                    }
                    else
                    {
                        SetResultOrException(setResultAction, completedTasks, tcs);
                    }

                    // Runs on every branch, so the partial-result task always completes. When all
                    // tasks succeed it holds the same merge as tcs.
                    SetResultOrException(setResultAction, succeededTaskList, succeededTcs);

                }, CancellationToken.None, TaskContinuationOptions.ExecuteSynchronously, TaskScheduler.Default);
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

        // Associates the exception with a list of succeeded results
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

            if (exception is AggregateException)
            {
                // A single wrapped exception is unwrapped. An AggregateException with 1 inner adds
                // that inner; one with 3 inners is kept whole.
                targetList.Add(((AggregateException)exception).InnerExceptions.Count == 1 ? exception.InnerException : exception);
            }
            else
            {
                targetList.Add(exception);
            }

            return targetList;
        }

        /// <summary>
        /// Returns an enumerable that enumerates the results
        /// of all its contained tasks
        /// </summary>
        private static T MergeEnumerable<T>(IEnumerable<Task> completedTasks)
        {
            // Assume T is an enumerable type

            Type innerType = typeof(T).GetInnerType();

            // Always builds List<inner>, so T must be a type that List<inner> is assignable to,
            // such as IEnumerable<X> or IList<X>. Otherwise the final cast throws, and the merge
            // faults.
            Type tList = typeof(List<>).MakeGenericType(innerType);

            IList mList = (IList)Activator.CreateInstance(tList);

            foreach (var task in completedTasks)
            {
                // Holds because every task came from the IReadOnlyList<Task<T>> passed to
                // AggregateAsync.
                Task<T> mTask = (Task<T>)task;
                IEnumerable iterable = (IEnumerable)mTask.Result;

                // Order follows task order, then each result's own order: [1,2] and [3] give
                // [1,2,3].
                foreach (var item in iterable) mList.Add(item);
            }

            return (T)mList;
        }

        /// <summary>
        /// Returns a new dictionary which contains all entries
        /// of the passed in dictionaries
        /// </summary>
        private static T MergeDictionary<T>(IEnumerable<Task> completedTasks)
        {
            Type key, value;
            // IsDictionary admits only IDictionary<K,V> itself, so argument 0 is the key type and
            // argument 1 the value type.
            key = typeof(T).GetGenericArguments()[0];
            value = typeof(T).GetGenericArguments()[1];

            Type tDict = typeof(Dictionary<,>).MakeGenericType(key, value);
            IDictionary mDict = (IDictionary)Activator.CreateInstance(tDict);

            foreach (var task in completedTasks)
            {
                Task<T> mTask = (Task<T>)task;
                IDictionary completedDict = (IDictionary)mTask.Result;

                // Dictionary.Add throws on a key repeated across results, which faults the
                // aggregate task: {a:1} and {a:2} fail.
                foreach (DictionaryEntry item in completedDict)
                    mDict.Add(key: item.Key, value: item.Value);
            }

            return (T)mDict;
        }

        private static bool IsDictionary(Type type)
        {
            // Matches only the interface IDictionary<K,V>. Concrete dictionary types fall through
            // to the enumerable branch.
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>);
        }

        private static Task[] ToTaskArray(IEnumerable<Task> tasks)
        {
            // An array is used as is; any other sequence is materialized once.
            return (tasks as Task[]) ?? tasks.ToArray();
        }
    }
}
