/*
 * Gives FailOnFaulted a second name for tasks run in the background; it adds no behaviour of its
 * own.
 */
using System.Threading.Tasks;

namespace Telvonex.Remoting.Connection.Common
{
	public static class RunningInBackgroundTaskExtensions
	{
		public static void RunningInBackground(this Task task)
		{
			task.FailOnFaulted();
		}
	}
}
