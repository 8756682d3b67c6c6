/*
 * Exposes one process-wide IResolver through static members, and each Resolve or WithParameters
 * call forwards its arguments unchanged to whatever resolver SetDefaultResolver last stored.
 * SetDefaultResolver must run first, because Resolver starts as null and any other call would
 * throw NullReferenceException.
 */
using System;

namespace Telvonex.DependencyInjection
{
    public static class ServiceResolver
    {
        public static IResolver Resolver { get; private set; }

        /// <summary>
        /// Replaces the shared resolver for all later callers, and passing null returns the class
        /// to its unset state.
        /// </summary>
        public static void SetDefaultResolver(IResolver resolver)
        {
            Resolver = resolver;
        }

        public static T Resolve<T>()
        {
            return Resolver.Resolve<T>();
        }

        public static object Resolve(Type type)
        {
            return Resolver.Resolve(type);
        }

        /// <summary>
        /// The returned ITypeResolver comes from the resolver current at call time, so replacing
        /// the default later does not affect an object already returned.
        /// </summary>
        public static ITypeResolver WithParameters<TArg1>(TArg1 arg1)
        {
            return Resolver.WithParameters<TArg1>(arg1);
        }

        public static ITypeResolver WithParameters<TArg1, TArg2>(TArg1 arg1, TArg2 arg2)
        {
            return Resolver.WithParameters<TArg1, TArg2>(arg1, arg2);
        }

        public static ITypeResolver WithParameters<TArg1, TArg2, TArg3>(TArg1 arg1, TArg2 arg2, TArg3 arg3)
        {
            return Resolver.WithParameters<TArg1, TArg2, TArg3>(arg1, arg2, arg3);
        }

        public static ITypeResolver WithParameters<TArg1, TArg2, TArg3, TArg4>(TArg1 arg1, TArg2 arg2, TArg3 arg3, TArg4 arg4)
        {
            return Resolver.WithParameters<TArg1, TArg2, TArg3, TArg4>(arg1, arg2, arg3, arg4);
        }
    }
}
