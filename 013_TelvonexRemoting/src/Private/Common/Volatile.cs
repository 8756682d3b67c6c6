/*
 * Wraps one value behind a lock on the instance, so every Get and Set, including the implicit
 * conversion to T, is serialized, and a read never overlaps a write even for a large struct T.
 */
namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// Acts as a synchronized volatile value container.
    /// </summary>
    internal class Volatile<T>
    {
        private T wrappedValue;

        public Volatile(T value)
        {
            wrappedValue = value;
        }

        public Volatile()
        {
            wrappedValue = default(T);
        }

        public static implicit operator T(Volatile<T> volatileValue) => volatileValue.Get();

        public T Get()
        {
            lock (this)
            {
                return wrappedValue;
            }
        }

        public void Set(T value)
        {
            lock (this)
            {
                wrappedValue = value;
            }
        }
    }
}
