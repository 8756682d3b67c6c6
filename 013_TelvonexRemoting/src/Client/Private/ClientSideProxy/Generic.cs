/*
 * Lets a generic method be called with type arguments chosen at run time. Invoke captures a
 * delegate to a placeholder-closed generic method together with its arguments. GenericType then
 * finds that method again on the delegate's declaring type, closes it over the given types and
 * invokes it on the delegate's target. Errors thrown by the invoked method come out unwrapped.
 */
using System.Linq;
using System.Reflection;
using System;
using System.Runtime.ExceptionServices;
using System.Linq.Expressions;

namespace Telvonex.Remoting.Client.Private.ClientSideProxy
{
    public static class Generic
    {
        public static GenericMethod Invoke<TReturn>(Func<TReturn> function)
        {
            return new GenericMethod(function);
        }

        public static GenericMethod Invoke<T1, TReturn>(Func<T1, TReturn> function, T1 arg1)
        {
            return new GenericMethod(function, arg1);
        }

        public static GenericMethod Invoke<T1, T2, TReturn>(Func<T1, T2, TReturn> function, T1 arg1, T2 arg2)
        {
            return new GenericMethod(function, arg1, arg2);
        }

        public static GenericMethod Invoke<T1, T2, T3, TReturn>(Func<T1, T2, T3, TReturn> function, T1 arg1, T2 arg2, T3 arg3)
        {
            return new GenericMethod(function, arg1, arg2, arg3);
        }

        public static GenericMethod Invoke<T1, T2, T3, T4, TReturn>(Func<T1, T2, T3, T4, TReturn> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
        {
            return new GenericMethod(function, arg1, arg2, arg3, arg4);
        }

        public static GenericMethod Invoke<T1, T2, T3, T4, T5, TReturn>(Func<T1, T2, T3, T4, T5, TReturn> function, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
        {
            return new GenericMethod(function, arg1, arg2, arg3, arg4, arg5);
        }
    }

    public class GenericMethod
    {
        /// <summary>
        /// Instance and static, public and non-public methods are all searched, so a private
        /// instance method such as ClientProxy.RemoteCall can be the target.
        /// </summary>
        private const BindingFlags MethodFlags = BindingFlags.Instance
                                               | BindingFlags.Static
                                               | BindingFlags.Public
                                               | BindingFlags.NonPublic;

        private readonly Delegate function;
        private readonly object[] arguments;

        /// <summary>
        /// The delegate only supplies the method name, its declaring type and its target; its own
        /// type arguments are not used.
        /// </summary>
        internal GenericMethod(Delegate function, params object[] arguments)
        {
            this.function = function;
            this.arguments = arguments;
        }

        public object GenericType(params Type[] genericTypeArgs)
        {
            try
            {
                return Invoke(function, arguments, genericTypeArgs);
            }
            catch (TargetInvocationException e)
            {
                // Rethrows the invoked method's own exception with its original stack trace; the
                // throw after it is never reached and only ends the catch block.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        private static object Invoke(Delegate function, object[] arguments, Type[] genericTypeArgs)
        {
            var function_type = function.Method.DeclaringType;
            var methodName = function.Method.Name;
            var instance = function.Target;

            // A method matches when it has the same name, as many generic parameters as
            // genericTypeArgs and as many parameters as arguments. First throws if none matches
            // and takes the earliest if several do. Example: RemoteCall<Type> with four arguments
            // and the single type string resolves to RemoteCall<string>.
            return function_type
                .GetMethods(MethodFlags)
                .First((m) => m.Name == methodName
                           && m.GetGenericArguments().Count() == genericTypeArgs.Count()
                           && m.GetParameters().Count() == arguments.Count())
                .MakeGenericMethod(genericTypeArgs)
                .Invoke(instance, arguments);
        }
    }
}
