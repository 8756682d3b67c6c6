/*
 * Runs asynchronous for, foreach and while loops whose bodies return tasks, either one after
 * another or with up to a given number in flight. Every public overload validates its arguments
 * and funnels into Iterate. Iterate pulls items from a lock-guarded enumerator shared by several
 * continuation chains; each chain runs one body and takes the next item when that body's task
 * ends. Bodies stop the loop through BreakAsync on the control they receive, or through Break. The
 * returned task completes only after every chain has ended.
 */
using Telvonex.Core.Contracts;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    public static class Sequence
    {
        /// <summary>
        /// Thrown by Break. Iterate treats it, whether thrown directly or carried by a faulted
        /// task, as a request to stop with success rather than as an error.
        /// </summary>
        [Serializable]
        private class BreakException : Exception
        { }

        /// <summary>
        /// Guards the enumerator because several chains ask for items concurrently, and doubles as
        /// the ISequenceControl handed to bodies.
        /// </summary>
        private class ThreadSafeEumerator<T> : ISequenceControl
        {
            private static readonly Task CompletedTask = TaskBuilder.FromIsCompleted();

            private readonly IEnumerator<T> enumerator;
            private bool isBreak;


            internal
            ThreadSafeEumerator(IEnumerable<T> enumerable)
            {
                enumerator = enumerable.GetEnumerator();
            }


            public Task BreakAsync()
            {
                // Only stops further items from being taken; bodies already running finish, and
                // the loop still ends successfully.
                SetBreak();
                return CompletedTask;
            }


            internal bool TryGetNextItem(out T item)
            {
                lock (enumerator)
                {
                    // Once broken, the source is never advanced again, so a while condition is no
                    // longer evaluated.
                    if (isBreak)
                    {
                        item = default(T);
                        return false;
                    }

                    // MoveNext runs under the lock, so the source and any while condition are
                    // called by one chain at a time; an exception from it reaches Iterate's catch
                    // and faults the result.
                    var hasItem = enumerator.MoveNext();
                    item = hasItem ? enumerator.Current : default(T);

                    return hasItem;
                }
            }

            internal void SetBreak()
            {
                lock (enumerator)
                {
                    isBreak = true;
                }
            }
        }

        private const int InSequence = 1;
        private static readonly Task Continuation = TaskBuilder.FromIsCompleted();


        /// <summary>
        /// An already completed task that a body can return to move on to the next item.
        /// </summary>
        public static Task Continue => Continuation;


        public static Task Break()
        {
            // Throws at the call, so a synchronous body stops the loop through Iterate's catch,
            // and an async body stops it through its faulted task.
            throw new BreakException();
        }


        public static Task ForeachAsync<T>(IEnumerable<T> collection, Func<T, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(collection);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(collection, InSequence, loopActionTask, cancellationToken);
        }

        public static Task ForeachAsync<T>(IEnumerable<T> collection, Func<T, ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(collection);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(collection, InSequence, loopActionTask, cancellationToken);
        }

        public static Task ForeachAsync<T>(IEnumerable<T> collection, int maxConcurrencyLevel, Func<T, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(collection);
            Parameter.Requires(maxConcurrencyLevel > 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(collection, maxConcurrencyLevel, loopActionTask, cancellationToken);
        }

        public static Task ForeachAsync<T>(IEnumerable<T> collection, int maxConcurrencyLevel, Func<T, ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(collection);
            Parameter.Requires(maxConcurrencyLevel > 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(collection, maxConcurrencyLevel, loopActionTask, cancellationToken);
        }


        public static Task ForAsync(int startIndex, int length, Func<int, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.Requires(length >= 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateIntegerRange(startIndex, length), InSequence, loopActionTask, cancellationToken);
        }

        public static Task ForAsync(int startIndex, int length, Func<int, ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.Requires(length >= 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateIntegerRange(startIndex, length), InSequence, loopActionTask, cancellationToken);
        }

        public static Task ForAsync(int startIndex, int length, int maxConcurrencyLevel, Func<int, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.Requires(length >= 0);
            Parameter.Requires(maxConcurrencyLevel > 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateIntegerRange(startIndex, length), maxConcurrencyLevel, loopActionTask, cancellationToken);
        }

        public static Task ForAsync(int startIndex, int length, int maxConcurrencyLevel, Func<int, ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.Requires(length >= 0);
            Parameter.Requires(maxConcurrencyLevel > 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateIntegerRange(startIndex, length), maxConcurrencyLevel, loopActionTask, cancellationToken);
        }


        public static Task WhileAsync(Func<bool> condition, Func<Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(condition);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateWhileRange(condition), InSequence, _ => loopActionTask(), cancellationToken);
        }

        public static Task WhileAsync(Func<bool> condition, Func<ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(condition);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateWhileRange(condition), InSequence, (v, c) => loopActionTask(c), cancellationToken);
        }

        public static Task WhileAsync(Func<bool> condition, int maxConcurrencyLevel, Func<Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(condition);
            Parameter.Requires(maxConcurrencyLevel > 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateWhileRange(condition), maxConcurrencyLevel, _ => loopActionTask(), cancellationToken);
        }

        public static Task WhileAsync(Func<bool> condition, int maxConcurrencyLevel, Func<ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken = default(CancellationToken))
        {
            Parameter.RequiresNotNull(condition);
            Parameter.Requires(maxConcurrencyLevel > 0);
            Parameter.RequiresNotNull(loopActionTask);

            return Iterate(CreateWhileRange(condition), maxConcurrencyLevel, (_, c) => loopActionTask(c), cancellationToken);
        }


        /// <summary>
        /// Yields startIndex up to startIndex + length - 1, for example 5, 6, 7 for startIndex 5
        /// and length 3; length 0 yields nothing, so the loop completes without running a body.
        /// </summary>
        private static IEnumerable<int> CreateIntegerRange(int startIndex, int length)
        {
            for (var i = startIndex; i < startIndex + length; i++)
            {
                yield return i;
            }
        }

        private static IEnumerable<object> CreateWhileRange(Func<bool> condition)
        {
            // The condition is checked each time a chain asks for an item, so with several chains
            // new bodies can start while earlier ones are still running.
            while (condition())
            {
                yield return null;
            }
        }

        private static Task<object> Iterate<T>(IEnumerable<T> enumerable, int concurrencyLevel, Func<T, Task> loopActionTask, CancellationToken cancellationToken)
        {
            // Adapts a body that ignores the control, so both overload families share one
            // implementation.
            Func<T, ISequenceControl, Task> actionWithControl = (v, c) => loopActionTask(v);
            return Iterate(enumerable, concurrencyLevel, actionWithControl, cancellationToken);
        }

        private static Task<object> Iterate<T>(IEnumerable<T> enumerable, int concurrencyLevel, Func<T, ISequenceControl, Task> loopActionTask, CancellationToken cancellationToken)
        {
            // resultTask records the outcome as soon as it is known, possibly while bodies are
            // still running; finalResultTask copies it only when the last chain ends, so the
            // caller never sees completion while work is in flight.
            var finalResultTask = new TaskCompletionSource<object>();
            var resultTask = new TaskCompletionSource<object>();
            var enumerator = new ThreadSafeEumerator<T>(enumerable);

            // Cancellation records the outcome, unless one was already set, and stops further
            // items; running bodies are not interrupted, and the returned task completes once they
            // finish.
            var cancellationRegistration = cancellationToken.Register(() =>
            {
                resultTask.TrySetCanceled();
                enumerator.SetBreak();
            });

            // Counts live chains. Each starter holds one; a step that starts a body adds one
            // before dropping its own, and a step that starts nothing only drops its own. With
            // level 2 and three items, the count stays 2 while both starters start bodies. It
            // stays 2 when the first finisher takes the third item, then falls to 1 and 0 as the
            // other bodies find no item.
            var startedCount = concurrencyLevel;
            Action<Task> nextLoopAction = null;
            nextLoopAction = previousLoopTask =>
            {
                try
                {
                    // A stop requested through Break ends with success, not with the
                    // BreakException fault.
                    if (previousLoopTask.IsFaulted && (previousLoopTask.Exception.InnerException is BreakException))
                    {
                        resultTask.TrySetResult(null);
                        enumerator.SetBreak();
                    }
                    else if (previousLoopTask.IsCanceled || previousLoopTask.IsFaulted)
                    {
                        // The first recorded fault or cancellation wins; only this chain stops,
                        // and other chains keep taking items until the source runs out.
                        resultTask.TrySetOutcome(previousLoopTask);
                    }
                    else if (enumerator.TryGetNextItem(out T item))
                    {
                        var loopTask = loopActionTask(item, enumerator);
                        // Incremented before the continuation is attached, because a continuation
                        // on an already finished task could otherwise decrement first and let the
                        // count reach zero while this chain is still alive.
                        Interlocked.Increment(ref startedCount);
                        loopTask.ContinueWith(t => nextLoopAction(t));
                    }
                }
                catch (BreakException)
                {
                    resultTask.TrySetResult(null);
                    enumerator.SetBreak();
                }
                catch (OperationCanceledException)
                {
                    // A body that throws OperationCanceledException synchronously cancels the
                    // result instead of faulting it.
                    resultTask.TrySetCanceled();
                }
                catch (Exception e)
                {
                    resultTask.TrySetException(e);
                }
                finally
                {
                    // Runs on every step, including steps that throw, so each chain releases its
                    // hold exactly once when it ends.
                    if (Interlocked.Decrement(ref startedCount) == 0)
                    {
                        // Takes effect only if no outcome was recorded earlier, which covers a
                        // source that simply runs out.
                        resultTask.TrySetResult(null);
                        cancellationRegistration.Dispose();
                        finalResultTask.TrySetOutcome(resultTask.Task);
                    }
                }
            };

            StartIteration(concurrencyLevel, nextLoopAction);

            return finalResultTask.Task;
        }

        private static void StartIteration(int maxConcurrencyLevel, Action<Task> nextLoopAction)
        {
            // Attaching maxConcurrencyLevel continuations to one task starts that many chains,
            // each acting as if its previous body had just finished.
            var task = TaskBuilder.FromIsCompleted();
            for (var i = 0; i < maxConcurrencyLevel; i++)
            {
                task.ContinueWith(t => nextLoopAction(t));
            }
        }
    }
}
