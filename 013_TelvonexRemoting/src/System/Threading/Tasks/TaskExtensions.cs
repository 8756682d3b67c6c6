/*
 * Attaches a continuation that runs only when a task faults and reads its Exception, which marks
 * the fault as observed so it is not reported as unobserved; the continuation itself is passed to
 * CrashOnFaulted.
 */
using Telvonex.Core.Threading.CrashOnFaulted;
using System;
using System.CodeDom.Compiler;
using System.Threading.Tasks;

using System.Runtime.CompilerServices;
namespace System.Threading.Tasks
{
    internal static class TaskExtensions
    {
        public static void IgnoreBackgroundExceptions(this Task task)
        {
            task.ContinueWith(c => { var _ = c.Exception; },
                TaskContinuationOptions.ExecuteSynchronously
                | TaskContinuationOptions.NotOnCanceled
                | TaskContinuationOptions.NotOnRanToCompletion
                ).CrashOnFaulted();
        }
    }
}
