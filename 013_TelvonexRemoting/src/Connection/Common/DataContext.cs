using System;
using Telvonex.Remoting.Client;

namespace Telvonex.Remoting.Common
{
    /// <summary>
    /// The connection a value is (de)serialized for: DTO converters read it through Current, which
    /// the serializer sets around each call on its own thread.
    /// </summary>
    public class DataContext
    {
        [ThreadStatic]
        private static DataContext current;

        public static DataContext Current
        {
            get => current;
            set => current = value;
        }

        public DataContext(Id localId, Uri localUri, RemoteUri connectionUri, ConnectionType connectionType)
        {
            LocalId = localId;
            LocalUri = localUri;
            ConnectionUri = connectionUri;
            ConnectionType = connectionType;
        }

        public Id LocalId { get; }

        public Uri LocalUri { get; }

        public RemoteUri ConnectionUri { get; }

        public ConnectionType ConnectionType { get; }
    }
}
