/*
 * Keeps a map from type to factory that RegisterType fills and Resolve reads. Create resolves
 * constructor parameters through the same map, so resolving one type can recurse into others.
 * syncRoot guards both dictionaries, but the factories run outside the lock.
 */
using System.Reflection;
using Telvonex.Core.DependencyInjection;

namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// The part's own small container: concrete classes are registered under themselves and the
    /// interfaces they implement; Resolve builds the class through its public constructor with
    /// the most parameters, resolving each parameter in turn. A class marked [SingleInstance] is
    /// made once; any other is made anew on each resolve.
    /// </summary>
    internal class MicroDependencyInjectionContainer
    {
        private readonly object syncRoot = new object();
        private readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, object> singleInstances = new Dictionary<Type, object>();

        public void RegisterType(Type type)
        {
            // Types that can't be instantiated, delegates, attributes, exceptions and classes with
            // no public constructor are skipped without error.
            if (!type.IsClass || type.IsAbstract || type.ContainsGenericParameters || typeof(Delegate).IsAssignableFrom(type) ||
                typeof(Attribute).IsAssignableFrom(type) || typeof(Exception).IsAssignableFrom(type) ||
                type.GetConstructors().Length == 0)
            {
                return;
            }

            Func<object> factory = () => Create(type);
            if (type.GetCustomAttribute<SingleInstanceAttribute>() != null)
            {
                // The same single-instance factory is stored under the class and under each of its
                // interfaces, so every one of those keys yields one shared instance.
                factory = () => GetSingleInstance(type);
            }

            lock (syncRoot)
            {
                factories[type] = factory;
                foreach (var implemented in type.GetInterfaces())
                {
                    // If a later registered class implements the same interface, its factory
                    // replaces the earlier entry for that interface.
                    factories[implemented] = factory;
                }
            }
        }

        /// <summary>
        /// Registers only the given key and uses the factory as it is, with no single-instance
        /// handling.
        /// </summary>
        public void RegisterType(Type type, Func<object> factory)
        {
            lock (syncRoot)
            {
                factories[type] = factory;
            }
        }

        public T Resolve<T>() => (T)Resolve(typeof(T));

        public object Resolve(Type type)
        {
            Func<object> factory;
            lock (syncRoot)
            {
                factories.TryGetValue(type, out factory);
            }

            if (factory == null)
            {
                throw new InvalidOperationException($"No registration for {type}.");
            }

            // The factory runs outside the lock, so constructing a type can resolve its own
            // parameters.
            return factory();
        }

        private object GetSingleInstance(Type type)
        {
            lock (syncRoot)
            {
                if (singleInstances.TryGetValue(type, out var instance))
                {
                    return instance;
                }
            }

            // The instance is created outside the lock; if two threads race, the first instance
            // stored wins and the other is dropped.
            var created = Create(type);
            lock (syncRoot)
            {
                if (!singleInstances.TryGetValue(type, out var instance))
                {
                    singleInstances[type] = instance = created;
                }

                return instance;
            }
        }

        private object Create(Type type)
        {
            // Ties in parameter count keep the GetConstructors order, because OrderByDescending is
            // stable.
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .First();
            var arguments = constructor.GetParameters()
                .Select(p => p.HasDefaultValue && !IsRegistered(p.ParameterType) ? p.DefaultValue : Resolve(p.ParameterType))
                .ToArray();
            return constructor.Invoke(arguments);
        }

        private bool IsRegistered(Type type)
        {
            lock (syncRoot)
            {
                return factories.ContainsKey(type);
            }
        }
    }
}
