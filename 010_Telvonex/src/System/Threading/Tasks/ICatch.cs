using System;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Represents a task that can catch exceptions.
    /// </summary>
    public interface ICatch
    {
        /// <summary>
        /// Catches an exception of type TException and executes the provided action.
        /// </summary>
        /// <typeparam name="TException">The type of exception to catch.</typeparam>
        /// <param name="catchAction">The action to execute when the exception is caught.</param>
        /// <param name="scheduler">The task scheduler to use for executing the action.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task Exception<TException>(Action<TException> catchAction, TaskScheduler scheduler = default) where TException : Exception;

        /// <summary>
        /// Catches an exception of type TException and executes the provided function asynchronously.
        /// </summary>
        /// <typeparam name="TException">The type of exception to catch.</typeparam>
        /// <param name="catchFunction">The function to execute when the exception is caught.</param>
        /// <param name="scheduler">The task scheduler to use for executing the function.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task Exception<TException>(Func<TException, Task> catchFunction, TaskScheduler scheduler = default) where TException : Exception;

        /// <summary>
        /// Catches an exception of type TException and executes the provided action, then throws the exception.
        /// </summary>
        /// <typeparam name="TException">The type of exception to catch.</typeparam>
        /// <param name="catchAction">The action to execute when the exception is caught.</param>
        /// <param name="scheduler">The task scheduler to use for executing the action.</param>
        /// <returns>A task that represents the asynchronous operation.</returns>
        Task ExceptionAndThrow<TException>(Action<TException> catchAction, TaskScheduler scheduler = default) where TException : Exception;
    }

    /// <summary>
    /// Represents a task that can catch exceptions and return a value.
    /// </summary>
    /// <typeparam name="T">The type of the result of the task.</typeparam>
    public interface ICatch<T>
    {
        /// <summary>
        /// Catches an exception of type TException and executes the provided function, returning the result.
        /// </summary>
        /// <typeparam name="TException">The type of exception to catch.</typeparam>
        /// <param name="catchFunction">The function to execute when the exception is caught.</param>
        /// <param name="scheduler">The task scheduler to use for executing the function.</param>
        /// <returns>A task that represents the asynchronous operation, with the result of the function.</returns>
        Task<T> Exception<TException>(Func<TException, T> catchFunction, TaskScheduler scheduler = default) where TException : Exception;

        /// <summary>
        /// Catches an exception of type TException and executes the provided function asynchronously, returning the result.
        /// </summary>
        /// <typeparam name="TException">The type of exception to catch.</typeparam>
        /// <param name="catchFunction">The function to execute when the exception is caught.</param>
        /// <param name="scheduler">The task scheduler to use for executing the function.</param>
        /// <returns>A task that represents the asynchronous operation, with the result of the function.</returns>
        Task<T> Exception<TException>(Func<TException, Task<T>> catchFunction, TaskScheduler scheduler = default) where TException : Exception;

        /// <summary>
        /// Catches an exception of type TException and executes the provided action, then throws the exception.
        /// </summary>
        /// <typeparam name="TException">The type of exception to catch.</typeparam>
        /// <param name="catchAction">The action to execute when the exception is caught.</param>
        /// <param name="scheduler">The task scheduler to use for executing the action.</param>
        /// <returns>A task that represents the asynchronous operation, with the result of the task.</returns>
        Task<T> ExceptionAndThrow<TException>(Action<TException> catchAction, TaskScheduler scheduler = default) where TException : Exception;
    }
}
