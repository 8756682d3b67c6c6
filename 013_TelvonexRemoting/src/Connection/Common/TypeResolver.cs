/*
 * Resolve looks at the requested type. Lazy, IEnumerable and Func wrappers are built around it,
 * and anything else must match exactly one candidate class. Get then either reuses a process-wide
 * instance or calls Create. Create tries constructors from the most parameters down and resolves
 * each parameter through TryResolve again, so whole dependency graphs are built recursively.
 * Candidates come once from a scan of this assembly, and the single-instance cache is the only
 * shared state.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.Remoting.Private.Common
{
    /// <summary>
    /// The older engine's composition behind Factory: an interface resolves to the engine's class
    /// that implements it, built through its widest constructor. A class marked [SingleInstance]
    /// is made once per process, any other once per dependency. Constructor parameters may also be
    /// Lazy&lt;T&gt;, IEnumerable&lt;T&gt; (every implementation) and Func&lt;TArg, T&gt; (a new T
    /// made with that argument).
    /// </summary>
    internal static class TypeResolver
    {
        /// <summary>
        /// Candidates are top-level, non-abstract, closed classes with at least one interface; a
        /// class with no interface can't be resolved even by its own type.
        /// </summary>
        private static readonly Type[] ConcreteTypes = typeof(TypeResolver).Assembly.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition && !t.IsNested && t.GetInterfaces().Length > 0)
            .ToArray();

        private static readonly ConcurrentDictionary<Type, Lazy<object>> SingleInstances = new ConcurrentDictionary<Type, Lazy<object>>();

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        public static object Resolve(Type type)
        {
            if (!TryResolve(type, out var instance))
            {
                throw new InvalidOperationException("Nothing registered for " + type);
            }

            return instance;
        }

        private static bool TryResolve(Type type, out object instance)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Lazy<>))
            {
                var innerType = type.GetGenericArguments()[0];
                instance = Activator.CreateInstance(typeof(TypeResolverLazy<>).MakeGenericType(innerType));
                // The Func<T> calls Resolve<T> only when the Lazy's Value is first read, so the
                // dependency is built late; it comes back as object because T is known only
                // through reflection.
                instance = type.GetConstructor(new[] { typeof(Func<>).MakeGenericType(innerType) })!.Invoke(new[] { ((ITypeResolverFactory)instance).Create() });
                return true;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IEnumerable<>))
            {
                var innerType = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(innerType));
                // Every implementation is added, so with none the parameter gets an empty list
                // rather than failing.
                foreach (var implementation in Implementations(innerType))
                {
                    list.Add(Get(implementation));
                }

                instance = list;
                return true;
            }

            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Func<,>))
            {
                var arguments = type.GetGenericArguments();
                // Single throws when the produced type has zero or several implementations,
                // instead of returning false.
                var implementation = Implementations(arguments[1]).Single();
                var factory = (ITypeResolverFactory)Activator.CreateInstance(typeof(TypeResolverFunc<,>).MakeGenericType(arguments[0], arguments[1]), implementation);
                instance = factory.Create();
                return true;
            }

            // A class resolves to itself only if it is a candidate; an interface with two
            // implementations gives false, so Resolve throws, or Create moves on to another
            // constructor or a default value.
            var implementations = type.IsInterface ? Implementations(type) : ConcreteTypes.Where(t => t == type).ToArray();
            if (implementations.Length != 1)
            {
                instance = null;
                return false;
            }

            instance = Get(implementations[0]);
            return true;
        }

        private static Type[] Implementations(Type interfaceType)
        {
            return ConcreteTypes.Where(interfaceType.IsAssignableFrom).ToArray();
        }

        private static object Get(Type implementation)
        {
            // The attribute is looked up on the class itself, not inherited from a base.
            if (implementation.GetCustomAttributes(false).OfType<SingleInstanceAttribute>().Any())
            {
                // GetOrAdd can run its factory twice under a race, but only one Lazy is stored and
                // only its Value is read, so Create runs once per type.
                return SingleInstances.GetOrAdd(implementation, t => new Lazy<object>(() => Create(t))).Value;
            }

            return Create(implementation);
        }

        internal static object Create(Type implementation, params object[] givenArguments)
        {
            var constructors = implementation.GetConstructors(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .OrderByDescending(c => c.GetParameters().Length);
            var missing = new List<string>();
            foreach (var constructor in constructors)
            {
                var parameters = constructor.GetParameters();
                var arguments = new object[parameters.Length];
                var resolved = true;
                for (var i = 0; i < parameters.Length && resolved; i++)
                {
                    // A given argument wins when its type fits; a null given argument never fits
                    // and is ignored.
                    var given = givenArguments.FirstOrDefault(a => parameters[i].ParameterType.IsInstanceOfType(a));
                    if (given != null)
                    {
                        arguments[i] = given;
                    }
                    else if (TryResolve(parameters[i].ParameterType, out var argument))
                    {
                        arguments[i] = argument;
                    }
                    else if (parameters[i].HasDefaultValue)
                    {
                        arguments[i] = parameters[i].DefaultValue;
                    }
                    else
                    {
                        // missing gathers names from every rejected constructor; with constructors
                        // (IA, IB) and (IA), an unresolvable IB records IB and the one-parameter
                        // constructor is tried next.
                        missing.Add(parameters[i].ParameterType.Name);
                        resolved = false;
                    }
                }

                if (resolved)
                {
                    return constructor.Invoke(arguments);
                }
            }

            throw new InvalidOperationException("No constructor of " + implementation + " can be resolved: " + string.Join(", ", missing));
        }

        private interface ITypeResolverFactory
        {
            object Create();
        }

        private class TypeResolverLazy<T> : ITypeResolverFactory
        {
            public object Create() => new Func<T>(Resolve<T>);
        }

        private class TypeResolverFunc<TArg, T> : ITypeResolverFactory
        {
            private readonly Type implementation;

            public TypeResolverFunc(Type implementation)
            {
                this.implementation = implementation;
            }

            /// <summary>
            /// Each call builds a new instance with Create directly, so [SingleInstance] doesn't
            /// apply to objects made through a Func.
            /// </summary>
            public object Create() => new Func<TArg, T>(argument => (T)TypeResolver.Create(implementation, argument));
        }
    }
}
