/*
 * Event arguments for an asynchronous operation that add a typed Result. Reading Result first
 * calls the base RaiseExceptionIfNecessary, which throws when the operation failed or was
 * canceled.
 */
namespace IxtaLin.Ptz
{
    using System;
    using System.ComponentModel;

    public class AsyncCompletedEventArgs<T> : AsyncCompletedEventArgs
    {
        private T result;

        public AsyncCompletedEventArgs(T result, Exception error, bool canceled, object userState)
            : base(error, canceled, userState)
        {
            Result = result;
        }

        public T Result
        {
            get
            {
                RaiseExceptionIfNecessary();
                return result;
            }

            protected set
            {
                result = value;
            }
        }
    }
}
