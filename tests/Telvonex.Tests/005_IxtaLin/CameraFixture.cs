/*
 * Runs the in-process camera server for a test and builds device handles and clients that point at
 * it. The server binds to a port chosen by the operating system, so handles can only be built
 * after StartAsync has returned and Server.Port is known. Disposing the fixture stops the server.
 */
using System.Net;
using IxtaLin;
using IxtaLin.DependencyInjection;
using IxtaLin.Image;
using Microsoft.Extensions.DependencyInjection;
using Telvonex.DependencyInjection;
using Telvonex.Stubs.Camera;

namespace Telvonex.Tests.IxtaLin
{
    /// <summary>
    /// Starts the camera stand-in (stubs/camera) in-process on a free loopback port.
    /// </summary>
    public sealed class CameraFixture : IAsyncDisposable
    {
        private CameraFixture(CameraServer server) => Server = server;

        public CameraServer Server { get; }

        public static async Task<CameraFixture> StartAsync(CameraAuth auth = CameraAuth.Basic)
        {
            // Port 0 lets the operating system pick a free port, and auth selects Basic or Digest
            // for every request the server checks.
            var server = await CameraServer.StartAsync(new CameraOptions { Port = 0, Auth = auth, User = "root", Password = "secret" });
            return new CameraFixture(server);
        }

        /// <summary>
        /// The default password matches the server's; any other value gives a handle that connects
        /// but is not authorized.
        /// </summary>
        public BranenorDevice Device(string password = "secret", BranenorSecurityMode mode = BranenorSecurityMode.HttpBasic) =>
            new BranenorDevice("127.0.0.1", Server.Port, new NetworkCredential("root", password), mode);

        public BranenorVideoSource VideoSource() =>
            new BranenorVideoSource("127.0.0.1", Server.Port, new NetworkCredential("root", "secret"), 0, BranenorSecurityMode.HttpBasic);

        /// <summary>The 005 clients resolved as the program resolves them: the library's types and its HTTP client registration in the 006 container.</summary>
        public static IContainer Container()
        {
            // A new container is built on each call, so tests do not share singletons.
            var builder = new ContainerBuilder();
            builder.RegisterAllTypesInAssemblies(typeof(IImageClient).Assembly);
            builder.PopulateFromServiceCollection(new ServiceCollection().AddBranenorServices());
            return builder.Build();
        }

        public ValueTask DisposeAsync() => Server.DisposeAsync();
    }
}
