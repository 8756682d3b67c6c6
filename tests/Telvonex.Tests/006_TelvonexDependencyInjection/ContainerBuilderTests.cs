/*
 * Checks ContainerBuilder's registration rules against small fixture types whose attributes and
 * constructors each trigger one rule: shared or fresh instances, exclusion, platform filters, open
 * generics, lifecycle callbacks, constructor injection and slow construction. BuildFromFixtures
 * scans the fixtures' namespace, so every type there is registered unless a rule keeps it out.
 * Other tests register types, instances, providers or a ServiceCollection by hand, and one goes
 * through the static ServiceResolver.
 */
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.Core.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Tests.DependencyInjection.Fixtures;
using Xunit;

namespace Telvonex.Tests.DependencyInjection.Fixtures
{
    public interface IShared { }
    /// <summary>
    /// SingleInstance on the class, so every resolve yields the same object.
    /// </summary>
    [SingleInstance] public class Shared : IShared { }

    public interface IFresh { }
    /// <summary>
    /// No attribute, so each resolve builds a new object.
    /// </summary>
    public class Fresh : IFresh { }

    /// <summary>
    /// The attribute sits on the interface, and its implementation is expected to be shared all the
    /// same.
    /// </summary>
    [SingleInstance] public interface ISharedThroughInterface { }
    public class SharedThroughInterface : ISharedThroughInterface { }

    public interface IExcluded { }
    /// <summary>
    /// ExcludeRegistration keeps the class out of a scan, so resolving IExcluded throws.
    /// </summary>
    [ExcludeRegistration] public class Excluded : IExcluded { }

    public interface IOtherPlatform { }
    /// <summary>
    /// The scanned-types test expects the Linux-only type to resolve and this Windows-only one not
    /// to, so those asserts hold only when tests run on Linux.
    /// </summary>
    [PlatformOnly(PlatformType.Windows)] public class WindowsOnly : IOtherPlatform { }

    public interface IOwnPlatform { }
    [PlatformOnly(PlatformType.Linux)] public class LinuxOnly : IOwnPlatform { }

    public interface IRepository<T> { T Item { get; } }
    /// <summary>
    /// Open generic class; the scan lets closed forms such as IRepository&lt;int&gt; resolve to
    /// Repository&lt;int&gt;.
    /// </summary>
    public class Repository<T> : IRepository<T> { public T Item => default; }

    public interface ILifecycle { string Calls { get; } }
    /// <summary>
    /// Calls records the callback order, which must read Initialize then Start once the container
    /// activates the object.
    /// </summary>
    public class Lifecycle : ILifecycle, IInitializable, Telvonex.Core.DependencyInjection.IStartable
    {
        public string Calls { get; private set; } = "";
        public void Initialize() => Calls += "Initialize;";
        public void Start() => Calls += "Start;";
    }

    public interface ISlow { }
    /// <summary>
    /// Sleeps two seconds in its constructor, far beyond the 20 and 50 ms thresholds in the
    /// slow-construction test, so it must be reported.
    /// </summary>
    public class Slow : ISlow { public Slow() => Thread.Sleep(2000); }

    public interface IDependent { IShared Shared { get; } }
    public class Dependent : IDependent
    {
        /// <summary>
        /// Receives IShared by constructor injection, letting tests check which instance was
        /// injected.
        /// </summary>
        public Dependent(IShared shared) => Shared = shared;
        public IShared Shared { get; }
    }
}

namespace Telvonex.Tests.DependencyInjection
{
    public class ContainerBuilderTests
    {
        /// <summary>
        /// Scans the namespace holding IShared, which is the fixtures namespace, so every fixture
        /// there is subject to the attribute rules.
        /// </summary>
        private static IContainer BuildFromFixtures()
        {
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInNamespaceOf<IShared>();
            return builder.Build();
        }

        [Fact]
        public void ScannedTypesResolveByTheAttributeRules()
        {
            using var container = BuildFromFixtures();

            Assert.Same(container.Resolve<IShared>(), container.Resolve<IShared>());
            Assert.NotSame(container.Resolve<IFresh>(), container.Resolve<IFresh>());
            Assert.Same(container.Resolve<ISharedThroughInterface>(), container.Resolve<ISharedThroughInterface>());
            // The IShared injected into Dependent must be the same singleton that is resolved
            // directly.
            Assert.Same(container.Resolve<IShared>(), container.Resolve<IDependent>().Shared);
            Assert.IsType<LinuxOnly>(container.Resolve<IOwnPlatform>());
            Assert.IsType<Repository<int>>(container.Resolve<IRepository<int>>());
            Assert.ThrowsAny<Exception>(() => container.Resolve<IExcluded>());
            Assert.ThrowsAny<Exception>(() => container.Resolve<IOtherPlatform>());
            // GetRegisteredTypes yields names, so the check matches on a substring.
            Assert.Contains(container.GetRegisteredTypes(), name => name.Contains(nameof(Fresh)));
        }

        [Fact]
        public void AClosedGenericClassIsRegisteredAsItIs()
        {
            var builder = new ContainerBuilder();
            // Registering the closed class by itself is enough to resolve it through
            // IRepository<string>.
            builder.Register<Repository<string>>();
            using var container = builder.Build();

            Assert.IsType<Repository<string>>(container.Resolve<IRepository<string>>());
        }

        [Fact]
        public void ActivationInitializesThenStarts()
        {
            using var container = BuildFromFixtures();

            Assert.Equal("Initialize;Start;", container.Resolve<ILifecycle>().Calls);
        }

        [Fact]
        public void ProvidersInstancesAndServiceCollectionAreResolved()
        {
            var builder = new ContainerBuilder();
            var instance = new Shared();
            var provided = 0;
            builder.RegisterAsSingleInstance<IShared>(instance);
            // The provider runs on every resolve, so the two resolves below count 2, while the
            // instance registered above is handed back as that same object.
            builder.RegisterProvider<IFresh>(() => { provided++; return new Fresh(); });
            var services = new ServiceCollection();
            services.AddSingleton<IOwnPlatform, LinuxOnly>();
            builder.PopulateFromServiceCollection(services);
            using var container = builder.Build();

            container.Resolve<IFresh>();
            container.Resolve<IFresh>();

            Assert.Same(instance, container.Resolve<IShared>());
            Assert.Equal(2, provided);
            Assert.IsType<LinuxOnly>(container.Resolve<IOwnPlatform>());
        }

        [Fact]
        public void ServiceResolverResolvesThroughTheDefaultResolver()
        {
            using var container = BuildFromFixtures();
            // Sets the static default so ServiceResolver.Resolve goes through this container;
            // WithParameters supplies the Shared passed into Dependent's constructor.
            ServiceResolver.SetDefaultResolver(container);

            Assert.Same(container.Resolve<IShared>(), ServiceResolver.Resolve<IShared>());
            Assert.IsType<Shared>(ServiceResolver.WithParameters(new Shared()).Resolve<IDependent>().Shared);
        }

        [Fact]
        public void SlowConstructionIsReported()
        {
            var builder = new ContainerBuilder();
            builder.Register<Slow>();
            var reported = new ManualResetEventSlim();
            string reportedName = null;
            // Both timeouts are far below the two-second constructor; the callback receives the
            // type name and the elapsed time.
            builder.SubscribeToConstructionTimeout(TimeSpan.FromMilliseconds(20), TimeSpan.FromMilliseconds(50), (typeName, elapsed) =>
            {
                reportedName = typeName;
                reported.Set();
            });
            using var container = builder.Build();

            container.Resolve<ISlow>();

            // Waits up to five seconds for the callback to signal the event and fails if no report
            // arrived.
            Assert.True(reported.Wait(TimeSpan.FromSeconds(5)));
            Assert.Contains(nameof(Slow), reportedName);
        }
    }
}
