/*
 * Schedules actions or functions as long-running tasks through one static throttler shared by all
 * callers, submitting each at low priority; the lambda defers starting the task until the
 * throttler invokes it.
 */
namespace Telvonex.Remoting.Private.ServerSide.Private
{
	using Telvonex.Core.Threading;
	using System;
	using System.Threading;
	using System.Threading.Tasks;

	internal class RemoteLongRunningTask
	{
		static readonly TaskThrottler RemoteTaskThrottler = new TaskThrottler(20);

		public static Task RunAsync(Action action, CancellationToken ct)
		{
			return RemoteTaskThrottler.Run(() => LongRunningTask.Run(action, ct), TaskPriority.Low);
		}

		public static Task<T> RunAsync<T>(Func<T> function, CancellationToken ct)
		{
			return RemoteTaskThrottler.Run(() => LongRunningTask.Run(function, ct), TaskPriority.Low);
		}
	}
}
