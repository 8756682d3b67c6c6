/*
 * Offers a FailOnFaulted extension, marked obsolete, that passes the task straight to
 * CrashOnFaulted and adds no behavior of its own.
 */
using Telvonex.Core.Threading.CrashOnFaulted;

namespace System.Threading.Tasks
{
	public static class FailOnFaultedTaskExtensions
	{
		/// <summary>
		/// Callers get a compiler warning rather than an error, because the attribute's error flag
		/// is not set.
		/// </summary>
		[Obsolete("Use CrashOnFaulted instead, this method does not track information about the task invoker. Needs to be kept for backward compatibility until all consuming libraries using it have switched to use CrashOnFaulted instead.")]
		public static void FailOnFaulted(this Task task) => task.CrashOnFaulted();
	}
}
