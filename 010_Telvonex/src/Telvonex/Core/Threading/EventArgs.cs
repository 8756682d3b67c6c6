/*
 * Event arguments carrying one value of type T, fixed at construction as Data.
 */
using System;

namespace Telvonex.Core.Threading
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T data)
        {
            this.Data = data;
        }

        public T Data
        {
            get;
            private set;
        }
    }
}
