/*
 * Scopes a named log context: construction pushes the name onto StackedLogContext and disposal
 * pops once, so a using block pairs each push with one pop.
 */
using System;

using Telvonex.Core.Logging.Loggers;

namespace Telvonex.Core.Logging
{
    class LogContext : IDisposable
    {
        /// <summary>
        /// Set on first disposal so that later Dispose calls skip the pop.
        /// </summary>
        bool isDisposed;

        public LogContext(string name = null)
        {
            StackedLogContext.Push(name);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                if (disposing)
                {
                    // free managed resources
                    DisposeManagedResources();
                }

                isDisposed = true;
            }
        
        }

        private static void DisposeManagedResources()
        {
            StackedLogContext.Pop();
        }
    }
}
