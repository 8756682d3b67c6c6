/*
 * Cancels a completion source when the token fires. Once the task finishes by any route, the token
 * registration is disposed so the callback is released.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common
{

	internal static class TaskCompletionSourceExtensions
	{
		public static void TrySetCanceledFrom<T>(this TaskCompletionSource<T> source, CancellationToken ct)
		{
			var ctr = ct.Register(() => source.TrySetCanceled());
			source.Task.ContinueWith(_ => ctr.Dispose());
		}
	}
}
