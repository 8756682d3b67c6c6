namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A value whose reads and writes are made under a lock, so that each thread sees the latest
    /// value written.
    /// </summary>
    public class Synchronized<T>
    {
        private readonly object syncRoot = new object();
        private T value;

        public Synchronized()
        {
        }

        public Synchronized(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get
            {
                lock (syncRoot)
                {
                    return value;
                }
            }

            set
            {
                lock (syncRoot)
                {
                    this.value = value;
                }
            }
        }
    }
}
