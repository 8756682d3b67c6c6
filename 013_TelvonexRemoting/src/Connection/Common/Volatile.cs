/*
 * Wraps a value so that reads and writes happen under a lock on the wrapper itself, and converts
 * implicitly to T through Get.
 */
namespace Telvonex.Remoting.Connection.Common
{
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

        /// <summary>
        /// Converting a null wrapper throws NullReferenceException from the Get call.
        /// </summary>
        public static implicit operator T(Volatile<T> volatileValue)
        {
            return volatileValue.Get();
        }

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
