/*
 * Gives the library one process-wide place to look up services. Resolve hands each request to
 * whichever container is current. By default that is a container built lazily from every type in
 * the executing assembly, plus some closed generic TcpClientService types and channel factory
 * delegates. SetCustomContainer swaps in another container until DisableCustomContainer restores
 * the default. Because both change one static field, a swap affects every later caller.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.DataStreaming;
using Telvonex.MediaStreaming.DataStreaming.Private;
using Telvonex.MediaStreaming.RtspClient;
using Telvonex.MediaStreaming.RtspClient.Private;

namespace Telvonex.MediaStreaming
{
    internal static class TypeResolver
    {
        public static T Resolve<T>()
        {
            // Reading Value on the default container builds it on first use.
            return container.Value.Resolve<T>();
        }

        public static void SetCustomContainer(MicroDependencyInjectionContainer container)
        {
            // The Lazy wrapper lets a custom container share the field type with the default one.
            TypeResolver.container = new Lazy<MicroDependencyInjectionContainer>(() => container);
        }

        public static void DisableCustomContainer()
        {
            container = originalContainer;
        }

        private static readonly Lazy<MicroDependencyInjectionContainer> originalContainer = new Lazy<MicroDependencyInjectionContainer>(() =>
        {
            Log.Debug("Using internal micro dependency injection container");
            var ioc = new MicroDependencyInjectionContainer();

            // GetTypes yields generic types only as open definitions and never includes framework
            // delegate types, so those are added separately below.
            foreach (var type in Assembly.GetExecutingAssembly().GetTypes())
            {
                ioc.RegisterType(type);
            }
            RegisterSpecialTypes(ioc);
            return ioc;
        });

        private static void RegisterSpecialTypes(MicroDependencyInjectionContainer ioc)
        {
            ioc.RegisterType(typeof(TcpClientService<IRtspDataChannel>));
            ioc.RegisterType(typeof(TcpClientService<IRtspTcpClientDataChannel>));
            ioc.RegisterType(typeof(TcpClientService<RtspTcpClientDataChannel>));
            ioc.RegisterType(typeof(TcpClientService<TcpClientDataChannel>));

            ioc.RegisterType(typeof(Func<System.IO.Stream, TcpClient, TcpClientDataChannel>), () => new Func<System.IO.Stream, TcpClient, TcpClientDataChannel>((stream, tcpClient) => new TcpClientDataChannel(stream, tcpClient)));
            // Both the IRtspDataChannel and IRtspTcpClientDataChannel factories build an
            // RtspTcpClientDataChannel, and each call creates a new instance.
            ioc.RegisterType(typeof(Func<System.IO.Stream, TcpClient, IRtspDataChannel>), () => new Func<System.IO.Stream, TcpClient, IRtspDataChannel>((stream, tcpClient) => new RtspTcpClientDataChannel(stream, tcpClient)));
            ioc.RegisterType(typeof(Func<System.IO.Stream, TcpClient, RtspTcpClientDataChannel>), () => new Func<System.IO.Stream, TcpClient, RtspTcpClientDataChannel>((stream, tcpClient) => new RtspTcpClientDataChannel(stream, tcpClient)));
            ioc.RegisterType(typeof(Func<System.IO.Stream, TcpClient, IRtspTcpClientDataChannel>), () => new Func<System.IO.Stream, TcpClient, IRtspTcpClientDataChannel>((stream, tcpClient) => new RtspTcpClientDataChannel(stream, tcpClient)));
        }

        /// <summary>
        /// Static initializers run in textual order, so originalContainer must be declared above
        /// this field or this would start as null.
        /// </summary>
        private static Lazy<MicroDependencyInjectionContainer> container = originalContainer;
    }
}
