using System.Collections.Generic;
using System.Reflection;
using Telvonex.Core;
using Telvonex.Remoting.Client;

namespace Telvonex.Remoting.Connection.Serializing.Private.Json
{
    /// <summary>
    /// The engine's own configuration when Factory composes it: besides the engine, the assemblies
    /// of the types it sends itself (RemoteUri, Id, CallContext of the HTTP generation; IResults of
    /// the core).
    /// </summary>
    internal class SerializerConfiguration : ISerializerConfiguration
    {
        public IEnumerable<Assembly> KnownAssemblies => new[] { typeof(RemoteUri).Assembly, typeof(IResults<>).Assembly };
    }
}
