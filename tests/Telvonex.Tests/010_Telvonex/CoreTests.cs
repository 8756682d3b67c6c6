/*
 * Tests the core library in two groups. One group checks failing parameter checks and log contexts
 * by capturing what the console logger writes; the logger is switched on once per process through
 * a Lazy, and console capture is serialised by a semaphore because Console.Out is process-wide.
 * The other group drives the async primitives (lock, semaphore, reset events, throttler, sequence
 * loops), the Then/Catch/Finally task helpers, the task-faulted event, ordered result handling,
 * With fallbacks and invariant text formatting. Timed waits use a five-second limit so a hang
 * fails the test instead of blocking the run.
 */
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Logging.Loggers;
using Telvonex.Core.Text;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using Xunit;

namespace Telvonex.Tests.Core
{
    /// <summary>Configures the console logger once for the test process (LogConfig is set once).</summary>
    internal static class TestLogging
    {
        /// <summary>
        /// Lazy's default mode is thread-safe, so tests running in parallel still enable the
        /// console logger only once.
        /// </summary>
        private static readonly Lazy<bool> Configured = new(() =>
        {
            LogConfig.EnableConsoleLogger(LogLevel.Debug);
            return true;
        });

        public static void Ensure() => _ = Configured.Value;
    }

    /// <summary>
    /// Tests in one xUnit collection do not run in parallel with each other, which keeps these
    /// console captures apart.
    /// </summary>
    [Collection("Console")]
    public class ContractsAndLoggingTests
    {
        [Fact]
        public void FailedChecksThrowAndLog()
        {
            TestLogging.Ensure();
            string name = null;
            var output = CaptureConsole(() =>
            {
                // The expression lambda lets the exception name the parameter, and the message
                // must also carry the calling method's name.
                var e = Assert.Throws<ParameterException>(() => Parameter.RequiresNotNull(name, () => name));
                Assert.Contains("'name'", e.Message);
                Assert.Contains(nameof(FailedChecksThrowAndLog), e.Message);
                Assert.Throws<ParameterException>(() => Parameter.RequiresNotNullOrWhiteSpace(" "));
                Assert.Throws<ParameterException>(() => name.RequiresNotNull());
                var requires = Assert.Throws<ParameterException>(() => Parameter.Requires(false, "count {0} of {1}", 3, "x"));
                // The format arguments are filled in, giving "count 3 of x" at the end of the
                // message.
                Assert.EndsWith("count 3 of x", requires.Message);
                Assert.ThrowsAny<Exception>(() => Asserter.Requires(false, "broken"));
            });
            // Passing checks must return without throwing or logging.
            Parameter.RequiresNotNull("value");
            Parameter.Requires(true, "never {0}", 1);

            // Upper-casing lets the error level match however the logger spells it.
            Assert.Contains("ERROR", output.ToUpperInvariant());
            Assert.Contains("count 3 of x", output);
        }

        [Fact]
        public async Task LoggedLineReachesTheConsoleWithItsContextAndLevel()
        {
            TestLogging.Ensure();
            var log = Log.Create();
            string innerContext = null;

            var output = await CaptureConsoleAsync(() => Log.Context("Outer", async () =>
            {
                // A nameless context nested inside "Outer" is expected to produce text starting
                // "Outer-"; the Task.Yield checks that the context survives the switch to another
                // thread.
                await Log.Context(async () =>
                {
                    await Task.Yield();
                    innerContext = StackedLogContext.CurrentText;
                    // The message holds a line break and a format argument; at Debug level Info is
                    // written, while Trace on the next line is below the level and must not
                    // appear.
                    log.Info("line one\nline two {0}", 42);
                    log.Trace("hidden trace");
                });
            }));

            Assert.StartsWith("Outer-", innerContext);
            // Once both contexts have ended, the stack is empty again on the test's own flow.
            Assert.Equal("", StackedLogContext.CurrentText);
            // Newlines in the captured output are rewritten to the replacement text too, so the
            // check passes whether the logger wrote the raw break or its replacement, as long as
            // "line two 42" follows on the same entry.
            Assert.Contains("line one" + Telvonex.Core.Logging.Private.LogWrapper.LineBreakReplacement + "line two 42", output.Replace("\r\n", "\n").Replace("\n", Telvonex.Core.Logging.Private.LogWrapper.LineBreakReplacement));
            Assert.Contains(innerContext.TrimEnd('.'), output);
            Assert.DoesNotContain("hidden trace", output);
        }

        private static readonly SemaphoreSlim ConsoleGate = new(1, 1);

        private static string CaptureConsole(Action action) => CaptureConsoleAsync(() => { action(); return Task.CompletedTask; }).GetAwaiter().GetResult();

        /// <summary>
        /// The gate is taken before swapping Console.Out and released only after it is restored in
        /// finally, so a throwing action cannot leave the writer installed or the gate held.
        /// </summary>
        private static async Task<string> CaptureConsoleAsync(Func<Task> action)
        {
            await ConsoleGate.WaitAsync();
            var original = Console.Out;
            var writer = new StringWriter();
            Console.SetOut(writer);
            try
            {
                await action();
            }
            finally
            {
                Console.SetOut(original);
                ConsoleGate.Release();
            }
            return writer.ToString();
        }
    }

    public class ThreadingTests
    {
        [Fact]
        public async Task AsyncLockAndSemaphoreLetOneThroughAtATime()
        {
            var asyncLock = new AsyncLock();
            var releaser = await asyncLock.LockAsync(CancellationToken.None);
            // While the first holder keeps the lock, a second LockAsync must stay pending;
            // disposing the releaser hands the lock on, and disposing the second one frees it.
            var second = asyncLock.LockAsync(CancellationToken.None);
            Assert.False(second.IsCompleted);
            releaser.Dispose();
            (await second).Dispose();
            Assert.True(asyncLock.IsFree);

            var semaphore = new AsyncSemaphore(1);
            await semaphore.WaitAsync();
            var waiting = semaphore.WaitAsync();
            Assert.False(waiting.IsCompleted);
            semaphore.Release();
            await waiting.WaitAsync(TimeSpan.FromSeconds(5));
        }

        [Fact]
        public async Task ResetEventsReleaseWaiters()
        {
            var autoReset = new AsyncAutoResetEvent();
            var first = autoReset.WaitAsync(CancellationToken.None);
            Assert.False(first.IsCompleted);
            autoReset.Set();
            await first.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.False(autoReset.WaitAsync(CancellationToken.None).IsCompleted);

            // A manual-reset event stays set, so a new wait completes at once until Reset is
            // called.
            var manualReset = new AsyncManualResetEvent();
            var waiter = manualReset.WaitAsync(CancellationToken.None);
            manualReset.Set();
            await waiter.WaitAsync(TimeSpan.FromSeconds(5));
            Assert.True(manualReset.WaitAsync(CancellationToken.None).IsCompleted);
            manualReset.Reset();
            Assert.False(manualReset.WaitAsync(CancellationToken.None).IsCompleted);
        }

        [Fact]
        public async Task ThrottlerKeepsItsConcurrencyLevel()
        {
            var throttler = new TaskThrottler(2);
            var running = 0;
            var highest = 0;

            // Eight jobs of 20 ms each against a limit of two means at least two run together, so
            // the highest count must reach exactly 2 and never exceed it.
            await Task.WhenAll(Enumerable.Range(0, 8).Select(_ => throttler.Run(async () =>
            {
                var now = Interlocked.Increment(ref running);
                InterlockedMax(ref highest, now);
                await Task.Delay(20);
                Interlocked.Decrement(ref running);
                return now;
            })));

            Assert.Equal(2, highest);
        }

        [Fact]
        public async Task SequenceLoopsStopOnBreak()
        {
            var seen = new List<int>();
            await Sequence.ForeachAsync(Enumerable.Range(1, 10), async (item, control) =>
            {
                seen.Add(item);
                if (item == 3)
                    await control.BreakAsync();
            });

            var count = 0;
            await Sequence.WhileAsync(() => count < 5, () => { count++; return Task.CompletedTask; });

            var started = 0;
            // Item 1 returns Sequence.Break() while the others take 10 ms each, so the loop must
            // stop starting items soon after; fewer than 10 of the 100 may start.
            await Sequence.ForAsync(0, 100, 2, (item, control) =>
            {
                Interlocked.Increment(ref started);
                return item == 1 ? Sequence.Break() : Task.Delay(10);
            });

            Assert.Equal(new[] { 1, 2, 3 }, seen);
            Assert.Equal(5, count);
            Assert.True(started < 10, $"{started} items started after a break");
        }

        [Fact]
        public async Task TasksChainThenCatchAndFinally()
        {
            var steps = new List<string>();

            var result = await Task.FromResult(20).Then(value => value + 1);
            // Catch().Exception<T> handles the matching exception, then Finally runs, giving the
            // order "caught boom", "finally".
            await Task.FromException(new InvalidOperationException("boom"))
                .Catch().Exception<InvalidOperationException>(e => steps.Add("caught " + e.Message))
                .Finally(() => steps.Add("finally"));

            Assert.Equal(21, result);
            Assert.Equal(new[] { "caught boom", "finally" }, steps);
        }

        [Fact]
        public async Task CrashOnFaultedRaisesTaskFaulted()
        {
            var faulted = new TaskCompletionSource<TaskFaultedEventArgs>();
            // TrySetResult is used so a second raise of the static event does not throw; the
            // handler is removed in finally so it cannot outlive this test.
            EventHandler<TaskFaultedEventArgs> handler = (_, e) => faulted.TrySetResult(e);
            CrashOnFaultedTaskExtensions.TaskFaulted += handler;
            try
            {
                var failing = Task.Run(() => throw new InvalidOperationException("fault"));
                failing.CrashOnFaulted("test context");

                var args = await faulted.Task.WaitAsync(TimeSpan.FromSeconds(5));
                Assert.Same(failing, args.FaultedTask);
            }
            finally
            {
                CrashOnFaultedTaskExtensions.TaskFaulted -= handler;
            }
        }

        [Fact]
        public async Task ResultsAreHandledInPostOrder()
        {
            var handled = new List<int>();
            var results = new Results<int>(async value =>
            {
                // Lower values wait longer (0 waits 5 ms, 4 waits 1 ms), so if handling ran
                // concurrently the list would come out reversed; post order proves one-at-a-time
                // handling.
                await Task.Delay(5 - value);
                handled.Add(value);
            });

            foreach (var value in Enumerable.Range(0, 5))
                results.Post(value);
            await results.WhenPostedAsync();

            Assert.Equal(Enumerable.Range(0, 5), handled);
        }

        [Fact]
        public void WithAndTxtGiveTheirValues()
        {
            With<string> none = default;
            With<string> some = "set";

            Assert.Equal("fallback", none.Or("fallback"));
            Assert.Equal("set", some.Or("fallback"));
            var previous = Thread.CurrentThread.CurrentCulture;
            // de-DE uses a decimal comma, so the expected text shows that Txt.I formats
            // invariantly: {5,-3} becomes "5" padded to three, 2.3e-2 becomes "0.023" and 4.34
            // stays "4.34".
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                Assert.Equal("abc5  0.023d4.34", Txt.I($"abc{5,-3}{2.3e-2}d{4.34}"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = previous;
            }
        }

        /// <summary>
        /// Raises target to value unless it is already at least value; CompareExchange returns the
        /// value it found, and if another thread changed target in between, the loop reads it again
        /// and retries.
        /// </summary>
        private static void InterlockedMax(ref int target, int value)
        {
            int current;
            while ((current = Volatile.Read(ref target)) < value && Interlocked.CompareExchange(ref target, value, current) != current)
            {
            }
        }
    }
}
