/*
 * Defines throttled execution of asynchronous work; callers pass a function that produces the
 * task, so the implementation decides when it starts.
 */
namespace Telvonex.Aiv.Windows.Logic.Private
{
    #region Using Directives

    using System;
    using System.Threading.Tasks;

    using Telvonex.Core.Threading;

    #endregion

    internal interface IHttpThrottler
    {
        #region Methods

        Task<TResult> ThrottleAsync<TResult>(Func<Task<TResult>> taskFunction, TaskPriority priority = TaskPriority.Normal);

        Task ThrottleAsync(Func<Task> taskFunction, TaskPriority priority = TaskPriority.Normal);

        #endregion
    }
}
