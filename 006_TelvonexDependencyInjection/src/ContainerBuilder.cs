/*
 * Wraps an Autofac container builder so callers can register single classes, whole assemblies, a
 * namespace, providers and instances, and then call Build to get an IContainer. Three composable
 * Predicate<Type> fields decide inclusion, exclusion and single-instance lifetime. Registration
 * methods read them when they are called, so predicates must be set before the registrations they
 * should affect. Each registration made here hooks the same Preparing and Activating handlers.
 * Activation calls Initialize and then Start on instances that implement those interfaces, and
 * both handlers forward to an optional subscription that times each construction. Build registers
 * the private Container as a singleton, builds Autofac, resolves Container and hands it the built
 * Autofac container.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Extensions.DependencyInjection;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection.Private;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using Parameter = Telvonex.Core.Contracts.Parameter;
using Container = Telvonex.DependencyInjection.Private.Container;

namespace Telvonex.DependencyInjection
{
    public class ContainerBuilder
    {
        /// <summary>
        /// The public constructor detects the platform at run time; the internal one lets tests
        /// force a platform.
        /// </summary>
        public ContainerBuilder() : this(null) { }

        /// <summary>
        /// Defaults for the one-argument SubscribeToConstructionTimeout: check every 5 seconds and
        /// report constructions still running after 5 seconds.
        /// </summary>
        private static readonly TimeSpan ConstructionTimeoutInterval = TimeSpan.FromSeconds(5.0);
        private static readonly TimeSpan ConstructionTimeoutLimit = TimeSpan.FromSeconds(5.0);
        private readonly Autofac.ContainerBuilder containerBuilder = new Autofac.ContainerBuilder();
        /// <summary>
        /// Add* methods OR a new predicate onto the current one, while Set* methods replace it. By
        /// default every type is included, types carrying ExcludeRegistrationAttribute are
        /// excluded, and types with SingleInstanceAttribute become singletons.
        /// </summary>
        private Predicate<Type> isIncluded = DefaultIsIncluded;
        private Predicate<Type> isExcluded = DefaultIsExcluded;
        private Predicate<Type> isSingleInstance = DefaultIsSingleInstance;
        /// <summary>
        /// Stays null until SubscribeToConstructionTimeout is called, and the handlers use ?. so no
        /// timing happens without it.
        /// </summary>
        private ConstructionSubscription constructionSubscription;

        internal ContainerBuilder(PlatformType? platformOverrideForTesting)
        {
            var currentPlatform = platformOverrideForTesting ?? DetectPlatform();

            // Exclude all types marked with PlatformOnlyAttribute with a different platform target than the current platform target
            AddIsExcluded(type =>
            {
                // The attribute type is matched exactly, so subclasses of PlatformOnlyAttribute
                // are not recognised, and attributes inherited from base classes are ignored.
                var foundAttribute = type.GetCustomAttributes(false).FirstOrDefault(obj => obj.GetType() == typeof(PlatformOnlyAttribute));

                // A type without the attribute is never excluded by this rule. For example, a type
                // marked for Windows is excluded when the current platform is Linux.
                return foundAttribute != null && !(((PlatformOnlyAttribute)foundAttribute).Platform == currentPlatform);
            });
        }

        public void AddIsIncluded(Predicate<Type> isIncludedPredicate)
        {
            Parameter.RequiresNotNull(isIncludedPredicate);

            // The current delegate is copied to a local so the new lambda chains to the old
            // predicate; reading the field inside the lambda would make it call itself forever.
            var currentIsIncluded = isIncluded;

            // The default predicate accepts every type, so OR-ing onto it cannot narrow inclusion;
            // use SetIsIncluded to restrict.
            isIncluded = type => currentIsIncluded(type) || isIncludedPredicate(type);
        }

        public void SetIsIncluded(Predicate<Type> isIncludedPredicate)
        {
            Parameter.RequiresNotNull(isIncludedPredicate);

            // Drops every earlier inclusion predicate, including the accept-all default.
            isIncluded = type => isIncludedPredicate(type);
        }

        public void AddIsExcluded(Predicate<Type> isExcludedPredicate)
        {
            Parameter.RequiresNotNull(isExcludedPredicate);

            var currentIsExcluded = isExcluded;

            isExcluded = type => currentIsExcluded(type) || isExcludedPredicate(type);
        }

        public void SubscribeToConstructionTimeout(ConstructionTimeoutCallback constructionTimeoutCallback)
        {
            SubscribeToConstructionTimeout(ConstructionTimeoutInterval, ConstructionTimeoutLimit, constructionTimeoutCallback);
        }

        public void SubscribeToConstructionTimeout(TimeSpan period, TimeSpan constructionTimeout, ConstructionTimeoutCallback constructionTimeoutCallback)
        {
            // A later call replaces the earlier subscription object.
            constructionSubscription = new ConstructionSubscription(period, constructionTimeout, constructionTimeoutCallback);
        }

        public void SetIsExcluded(Predicate<Type> isExcludedPredicate)
        {
            Parameter.RequiresNotNull(isExcludedPredicate);

            // Replacing the exclusion predicate also drops the platform rule added in the
            // constructor and the ExcludeRegistrationAttribute default.
            isExcluded = type => isExcludedPredicate(type);
        }

        public void AddIsSingleInstance(Predicate<Type> isSingleInstancePredicate)
        {
            Parameter.RequiresNotNull(isSingleInstancePredicate);

            var currentIsSingleInstance = isSingleInstance;

            // The attribute check stays in effect, because the new predicate is OR-ed onto it.
            isSingleInstance = type => currentIsSingleInstance(type) || isSingleInstancePredicate(type);
        }

        public void SetIsSingleInstance(Predicate<Type> isSingleInstancePredicate)
        {
            Parameter.RequiresNotNull(isSingleInstancePredicate);

            isSingleInstance = type => isSingleInstancePredicate(type);
        }

        public void ExcludedTypes(params Type[] excludeTypes)
        {
            Parameter.RequiresNotNull(excludeTypes);

            var exclude = excludeTypes.ToList();

            var currentIsExcluded = isExcluded;

            // The listed types are checked first, then the previous predicate.
            isExcluded = type => exclude.Contains(type) || currentIsExcluded(type);
        }

        public IContainer Build()
        {
            // Container has to be registered before the Autofac build so it can be resolved from
            // the result.
            RegisterAsSingleInstance<Container>();

            var autofacContainer = containerBuilder.Build();

            // Container is resolved from the built Autofac container and then given that
            // container; the second step can only happen after the first, because the instance
            // does not exist until the build.
            var container = autofacContainer.Resolve<Container>();

            container.SetContainer(autofacContainer);

            return container;
        }

        public void Register<T>() where T : class
        {
            RegisterType(typeof(T));
        }

        public void Register(Type type)
        {
            Asserter.Requires(type != null);
            // An explicit registration does not consult the inclusion or exclusion predicates.
            RegisterType(type);
        }

        public void Register(params Type[] types)
        {
            foreach (var type in types)
            {
                RegisterType(type);
            }
        }

        public void RegisterAsSingleInstance<T>() where T : class
        {
            // A singleton needs a concrete class to construct, so interfaces are rejected.
            Asserter.Requires(!typeof(T).IsInterface, $"Registering interfaces as a single instance is not supported, register a concrete class implementing the interface <{typeof(T).Name}> instead.");

            // OwnedByLifetimeScope makes Autofac dispose the instance along with its scope.
            containerBuilder.RegisterType<T>()
                .FindAllConstructors()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance()
                .OwnedByLifetimeScope()
                .OnPreparing(Preparing)
                .OnActivating(Activating);
        }

        public void RegisterProvider<T>(Func<T> provider)
        {
            // With no lifetime set, Autofac calls the provider on every resolution.
            // ExternallyOwned means Autofac does not dispose what the provider returns.
            containerBuilder.Register<T>(c => provider())
                .As(typeof(T))
                .ExternallyOwned()
                .OnPreparing(Preparing)
                .OnActivating(Activating);
        }

        public void RegisterRegistrationSource(IRegistrationSource registrationSource)
        {
            containerBuilder.RegisterSource(registrationSource);
        }

        public void RegisterProvidersInAssemblies(IEnumerable<string> assemblyNames, Predicate<Type> predicate, Func<Type, object> provider)
        {
            Parameter.RequiresNotNull(assemblyNames);

            // The Select is lazy, so each assembly is loaded only when the other overload
            // enumerates the sequence.
            var assemblies = assemblyNames.Select(name => Assembly.Load(name));
            RegisterProvidersInAssemblies(assemblies, predicate, provider);
        }

        public void RegisterProvidersInAssemblies(IEnumerable<Assembly> assemblies, Predicate<Type> predicate, Func<Type, object> provider)
        {
            Asserter.Requires(assemblies != null);

            foreach (var assembly in assemblies)
            {
                // The caller's predicate alone selects types; the builder's inclusion and
                // exclusion predicates are not applied here.
                foreach (var someType in GetLoadableTypes(assembly).Where(t => predicate(t)))
                {
                    // Each registration captures its own someType, so every type gets a provider
                    // call with that type.
                    containerBuilder.Register<object>(c => provider(someType))
                        .As(someType)
                        .ExternallyOwned()
                        .OnPreparing(Preparing)
                        .OnActivating(Activating);
                }
            }
        }

        public void RegisterProviders(IEnumerable<Type> types, Func<IContainer, Type, object> provider)
        {
            foreach (var type in types)
            {
                var providerType = type;

                // The IContainer is resolved from the component context each time an instance is
                // requested, and it is passed along with the registered type.
                RegisterProvider(type, c => provider(c.Resolve<IContainer>(), providerType));
            }
        }

        public void RegisterAsSingleInstance<T>(T instance) where T : class
        {
            // The given instance is served for self and for its interfaces, and the lifetime scope
            // disposes it.
            containerBuilder.RegisterInstance(instance)
                .AsSelf()
                .AsImplementedInterfaces()
                .OwnedByLifetimeScope()
                .OnPreparing(Preparing)
                .OnActivating(Activating);
        }

        public void RegisterAllTypesInAssemblies(params string[] assemblyNames)
        {
            Parameter.RequiresNotNull(assemblyNames);

            var assemblies = assemblyNames.Select(name => Assembly.Load(name));
            RegisterAllTypes(assemblies);
        }

        public void RegisterAllTypesInAssemblies(params Assembly[] assemblies)
        {
            Parameter.RequiresNotNull(assemblies);

            RegisterAllTypes(assemblies);
        }

        public void RegisterAllTypesInAssemblyOf<T>()
        {
            RegisterAllTypesInAssemblies(typeof(T).Assembly);
        }

        public void RegisterAllTypesInNamespaceOf<T>()
        {
            // When T has no namespace, includedNamespace is null, so only types that lack a
            // namespace are excluded.
            var includedNamespace = typeof(T).Namespace;

            var currentIsExcluded = isExcluded;

            // The match is an ordinal prefix, so for T in A.B both A.B and A.B.C types pass. Types
            // with no namespace are always dropped.
            AddIsExcluded(type => type.Namespace == null || includedNamespace != null && !type.Namespace.StartsWith(includedNamespace, System.StringComparison.Ordinal));

            RegisterAllTypesInAssemblies(typeof(T).Assembly);

            // Restoring the saved predicate afterwards is safe because RegisterAllTypes has
            // already captured the narrowed predicate in its filters.
            isExcluded = currentIsExcluded;
        }

        public void PopulateFromServiceCollection(IServiceCollection serviceCollection)
        {
            // Registrations copied from the service collection do not get the Preparing and
            // Activating hooks, so they get no Initialize, Start or timing.
            containerBuilder.Populate(serviceCollection);
        }

        private void RegisterProvider(Type type, Func<IComponentContext, object> provider)
        {
            containerBuilder.Register<object>(provider)
                .As(type)
                .ExternallyOwned()
                .OnPreparing(Preparing)
                .OnActivating(Activating);
        }

        private void Activating<T>(IActivatingEventArgs<T> args)
        {
            // Initialize always runs before Start. The timing stops only after both, so their time
            // counts toward the construction.
            if (args.Instance is IInitializable initializable)
            {
                initializable.Initialize();
            }

            if (args.Instance is Telvonex.Core.DependencyInjection.IStartable startable)
            {
                startable.Start();
            }

            constructionSubscription?.NotifyActivating(args);
        }

        private void Preparing(PreparingEventArgs args)
        {
            // Preparing runs before construction begins, and this is where timing for a component
            // starts.
            constructionSubscription?.NotifyPreparing(args);
        }

        private void RegisterType(Type type)
        {
            Asserter.Requires(!type.IsInterface, $"Registering interfaces is not supported, register a concrete class implementing the interface <{type.Name}> instead.");

            // The predicate is read once, at the time of the call.
            var shouldRegisterAsSingleInstance = isSingleInstance;

            // Open generic types are registered only through their generic interfaces. An open
            // generic type with no such interface is not registered.
            if (type.IsGenericTypeDefinition)
            {
                // Open generic definitions are registered through RegisterGenericType rather than
                // as plain types.
                RegisterGenericType(type);
            }
            else if (shouldRegisterAsSingleInstance(type))
            {
                containerBuilder.RegisterType(type)
                    .FindAllConstructors()
                    .AsSelf()
                    .AsImplementedInterfaces()
                    .SingleInstance()
                    .OwnedByLifetimeScope()
                    .OnPreparing(Preparing)
                    .OnActivating(Activating);
            }
            else
            {
                // A non-singleton gets the Autofac default of a new instance per resolution, and
                // Autofac does not dispose it.
                containerBuilder.RegisterType(type)
                    .FindAllConstructors()
                    .AsSelf()
                    .AsImplementedInterfaces()
                    .ExternallyOwned()
                    .OnPreparing(Preparing)
                    .OnActivating(Activating);
            }
        }

        private void RegisterAllTypes(IEnumerable<Assembly> assemblies)
        {
            var shouldRegisterAsSingleInstance = isSingleInstance;
            // Both predicates are captured now, so later changes to the fields do not affect these
            // filters, which Autofac evaluates during its build.
            var shouldRegisterTypePredicate = ShouldRegisterTypePredicate();

            var assemblyArray = assemblies.ToArray();

            // The two passes split types by the single-instance predicate, so a type that passes
            // the filter is registered by exactly one of them.
            containerBuilder.RegisterAssemblyTypes(assemblyArray)
                .Where(t => !shouldRegisterAsSingleInstance(t) && shouldRegisterTypePredicate(t))
                .FindAllConstructors()
                .AsSelf()
                .AsImplementedInterfaces()
                .ExternallyOwned()
                .OnPreparing(Preparing)
                .OnActivating(Activating);

            containerBuilder.RegisterAssemblyTypes(assemblyArray)
                .Where(t => shouldRegisterAsSingleInstance(t) && shouldRegisterTypePredicate(t))
                .FindAllConstructors()
                .AsSelf()
                .AsImplementedInterfaces()
                .SingleInstance()
                .OwnedByLifetimeScope()
                .OnPreparing(Preparing)
                .OnActivating(Activating);

            // Generic types get a separate pass that registers them per generic interface.
            RegisterAllGenericTypes(assemblyArray);
        }

        private void RegisterAllGenericTypes(IEnumerable<Assembly> assemblies)
        {
            var shouldRegisterTypePredicate = ShouldRegisterTypePredicate();

            foreach (var assembly in assemblies)
            {
                // The filter is applied to the class here, and RegisterGenericType applies it
                // again to each interface.
                foreach (var type in GetLoadableTypes(assembly).Where(t => t.IsGenericType && shouldRegisterTypePredicate(t)))
                {
                    RegisterGenericType(type);
                }
            }
        }

        private void RegisterGenericType(Type type)
        {
            var shouldRegisterAsSingleInstance = isSingleInstance;
            var shouldRegisterGenericTypePredicate = ShouldRegisterTypePredicate();

            if (shouldRegisterAsSingleInstance(type))
            {
                // Only generic interfaces that pass the filter are used. Each one produces its own
                // registration of the class, also as self, and a class with no such interface is
                // not registered.
                foreach (var interfaceType in type.GetInterfaces().Where(t => t.IsGenericType && shouldRegisterGenericTypePredicate(t)))
                {
                    containerBuilder.RegisterGeneric(type)
                        .FindAllConstructors()
                        .AsSelf()
                        .As(interfaceType)
                        .SingleInstance()
                        .OwnedByLifetimeScope()
                        .OnPreparing(Preparing)
                        .OnActivating(Activating);
                }
            }
            else
            {
                foreach (var interfaceType in type.GetInterfaces().Where(t => t.IsGenericType && shouldRegisterGenericTypePredicate(t)))
                {
                    containerBuilder.RegisterGeneric(type)
                        .FindAllConstructors()
                        .AsSelf()
                        .As(interfaceType)
                        .ExternallyOwned()
                        .OnPreparing(Preparing)
                        .OnActivating(Activating);
                }
            }
        }

        private Predicate<Type> ShouldRegisterTypePredicate()
        {
            var currentIsExcluded = isExcluded;
            var currentIsIncluded = isIncluded;

            // Exclusion wins: an excluded type is rejected even if it is included.
            return t => !currentIsExcluded(t) && currentIsIncluded(t);
        }

        private static bool DefaultIsSingleInstance(Type type)
        {
            // Exact attribute type only, not inherited from base classes; the attribute may also stand on an
            // interface the class implements, as its AttributeUsage allows.
            var foundAttribute = type.GetCustomAttributes(false).Concat(type.GetInterfaces().SelectMany(i => i.GetCustomAttributes(false)))
                .FirstOrDefault(obj => obj.GetType() == typeof(SingleInstanceAttribute));

            return foundAttribute != null;
        }

        private static bool DefaultIsIncluded(Type type)
        {
            return true;
        }

        private static bool DefaultIsExcluded(Type type)
        {
            // The exact attribute type is matched, and base-class attributes are not inherited.
            var foundAttribute = type.GetCustomAttributes(false).FirstOrDefault(obj => obj.GetType() == typeof(ExcludeRegistrationAttribute));

            return foundAttribute != null;
        }

        private static PlatformType DetectPlatform()
        {
            // Any platform other than Linux, macOS included, is treated as Windows.
            return RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? PlatformType.Linux : PlatformType.Windows;
        }

        private static IEnumerable<Type> GetLoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                // If some types fail to load, GetTypes throws and the exception lists null in
                // their place. Those nulls are dropped, and the types that did load are kept.
                return e.Types.Where(type => type != null);
            }
        }
    }
}
