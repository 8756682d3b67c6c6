/*
 * Provides one None instance, guaranteed by the private constructor, and From, which wraps a value
 * in Maybe<T>.
 */
namespace Telvonex.Remoting.Private.Common
{
    internal class Maybe
    {
        public static readonly Maybe None = new Maybe();

        private Maybe()
        {
        }
        public static Maybe<T> From<T>(T instance)
        {
            return new Maybe<T>(instance);
        }
    }
}
