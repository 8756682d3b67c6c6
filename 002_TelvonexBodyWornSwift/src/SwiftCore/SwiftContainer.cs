namespace Telvonex.BodyWorn.Swift.SwiftCore
{
    using Telvonex.BodyWorn.Swift.SwiftCACore;
    using Telvonex.BodyWorn.Swift.SwiftCACore.Private;
    using Telvonex.BodyWorn.Swift.SwiftInterfaces;
    using Telvonex.DependencyInjection;

    public static class SwiftContainer
    {
        /// <summary>
        /// Every call builds a new container, so each call returns a new listener graph and
        /// re-registers settings.
        /// </summary>
        public static SwiftListener GetSwiftListener(ISwiftCallBackHandler swiftCallBackHandler)
        {
            // This code is a bit suspect as calling GetContainer every time will create a new
            // swift listener as the build finally creates a new container.
            return GetContainer(swiftCallBackHandler).Resolve<SwiftListener>();
        }

        private static IContainer GetContainer(ISwiftCallBackHandler swiftCallBackHandler)
        {
            // The settings must be registered before the container is built, since services read
            // them in static initializers.
            SwiftSettingsService.Init();
            SwiftSettingsService.Register<ISwiftServerAdminSettings>(new SwiftServerAdminSettings());
            SwiftSettingsService.Register<ISwiftServerDefaultValues>(new SwiftServerDefaultValues());

            var builder = new ContainerBuilder();
            builder.RegisterAsSingleInstance(swiftCallBackHandler);
            // Registers every type in this assembly, including the listener provider and services.
            builder.RegisterAllTypesInAssemblyOf<SwiftListener>();

            return builder.Build();
        }
    }
}
