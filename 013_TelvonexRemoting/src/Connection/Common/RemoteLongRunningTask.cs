/*
 * Runs remote work through LongRunningTask, starting each run through one static TaskThrottler
 * that is created with maxConcurrencyLevel 20 and shared by both overloads and all callers.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Threading;

namespace Telvonex.Remoting.Connection.Common
{
	internal class RemoteLongRunningTask
	{
        private static readonly TaskThrottler RemoteTaskThrottler = new TaskThrottler(maxConcurrencyLevel: 20);

		public static Task RunAsync(Action action, CancellationToken ct)
		{
			return RemoteTaskThrottler.Run(() => LongRunningTask.Run(action, ct));
		}

		public static Task<T> RunAsync<T>(Func<T> function, CancellationToken ct)
		{
		    return RemoteTaskThrottler.Run(() => LongRunningTask.Run(function, ct));
		}
	}
}
