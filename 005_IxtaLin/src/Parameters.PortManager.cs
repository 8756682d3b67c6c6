namespace IxtaLin
{
    using Telvonex.Core.Contracts;

    public static partial class Parameters
    {
        /// <summary>
        /// Container of several paths, not all accessible with readonly permission.
        /// Controls the all external ports located on the product.
        /// </summary>
        public class _PortManager
        {
            /// <summary>
            /// This is the dotted prefix for port manager settings and always ends in
            /// "PortManager.". Each numbered port and the wildcard are built from it.
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before "PortManager".
            /// </summary>
            internal _PortManager(string parentRoot)
            {
                // For example, a parent of "Root." gives "Root.PortManager.".
                this.root = string.Format("{0}PortManager.", parentRoot);
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _P P(int index)
            {
                // Negative indexes are rejected before the numbered port group is built; there is
                // no upper bound.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                // The index becomes the "P" group number, so index 1 gives "Root.PortManager.P1.".
                return new _P(root, index.ToString());
            }

            /// <summary> Access to all __P</summary>
            public _P P_All
            {
                // This is the wildcard form over all ports, rooted at "Root.PortManager.*.", so
                // every nested server path also matches every port.
                get { return new _P(root, "*"); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public class _P
            {
                /// <summary>
                /// This holds the prefix of one numbered port, or of the wildcard over all ports,
                /// and always ends with a dot.
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The template is a decimal index or exactly "*"; only "*" changes the shape of
                /// the path.
                /// </summary>
                internal _P(string parentRoot, string template)
                {
                    // The "P" keyword is dropped only for "*", which avoids the shape "P*".
                    var keyword = template.Equals("*") ? string.Empty : "P";
                    // For example, "Root.PortManager." with "4" gives "Root.PortManager.P4.", and
                    // PortType then yields "Root.PortManager.P4.PortType".
                    this.root = string.Format("{0}{1}{2}.", parentRoot, keyword, template);
                }

                /// <summary> Enables/disables a specific IO port.</summary>
                public string PortEnabled { get { return this.root + "PortEnabled"; } }
                /// <summary> Assigns a specific port to a certain port group (per Secure I/O Specification). Ports of the same group (port type input, output or bidirectional) in the Secure I/O device. The port groups defined below are different depending on capabilities of the Secure I/O device e.g. one port group with only input ports and one with only output ports in simple devices, or two groups with bi-directional ports in high end devices. The group id is unique within the neighbour port manager. Check respective tech paper report for more information about reserved and supported group ids.</summary>
                public string PortGroup { get { return this.root + "PortGroup"; } }
                /// <summary> Assigns the port type to the port. This parameter is always set by the device.</summary>
                public string PortType { get { return this.root + "PortType"; } }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _GenericTCPServer GenericTCPServer
                {
                    // A new accessor is built on every read under this port's prefix, e.g.
                    // "Root.PortManager.P4.GenericTCPServer.".
                    get { return new _GenericTCPServer(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _PTZServer PTZServer
                {
                    // A new accessor is built on every read, rooted at "<port root>PTZServer.".
                    get { return new _PTZServer(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _SerialCGI SerialCGI
                {
                    // A new accessor is built on every read, rooted at "<port root>SerialCGI.".
                    get { return new _SerialCGI(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _RemotePortServer RemotePortServer
                {
                    // A new accessor is built on every read, rooted at "<port
                    // root>RemotePortServer.".
                    get { return new _RemotePortServer(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _GenericTCPServer
                {
                    /// <summary>
                    /// This is the dotted prefix of the generic TCP server under one port, or under
                    /// the wildcard, and always ends in "GenericTCPServer.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The port root passed in already ends with a dot.
                    /// </summary>
                    internal _GenericTCPServer(string parentRoot)
                    {
                        // For example, "Root.PortManager.P1." gives
                        // "Root.PortManager.P1.GenericTCPServer.".
                        this.root = string.Format("{0}GenericTCPServer.", parentRoot);
                    }

                    /// <summary> IP address of clients who are allowed to connect to the generic TCP server. Clients can also use asterisk (*) as a wildcard to open a segment of the network range for access such as 192.168.0.* or 192.168.0.0/255.255.255.0.</summary>
                    public string AllowedIPAddresses { get { return this.root + "AllowedIPAddresses"; } }
                    /// <summary> Enables or disables the generic TCP server.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> Time to close the connection when inactivity.</summary>
                    public string Timeout { get { return this.root + "Timeout"; } }

                    /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                    public _ConnectTo ConnectTo
                    {
                        // A new accessor is built on every read, rooted at "<generic TCP server
                        // root>ConnectTo.".
                        get { return new _ConnectTo(this.root); }
                    }

                    /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                    public _Listener Listener
                    {
                        // A new accessor is built on every read, rooted at "<generic TCP server
                        // root>Listener.". This listener is a separate type from the one under the
                        // remote port server.
                        get { return new _Listener(this.root); }
                    }

                    /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                    public class _ConnectTo
                    {
                        /// <summary>
                        /// This is the dotted prefix of the outgoing connect-to settings and always
                        /// ends in "ConnectTo.".
                        /// </summary>
                        private readonly string root;

                        /// <summary>
                        /// The generic TCP server root passed in already ends with a dot.
                        /// </summary>
                        internal _ConnectTo(string parentRoot)
                        {
                            // For example, "…P1.GenericTCPServer." gives
                            // "…P1.GenericTCPServer.ConnectTo.".
                            this.root = string.Format("{0}ConnectTo.", parentRoot);
                        }

                        /// <summary> Enables or disables the connect-to host.</summary>
                        public string Enabled { get { return this.root + "Enabled"; } }
                        /// <summary> IP address that the product attempts to connect to.</summary>
                        public string Host { get { return this.root + "Host"; } }
                        /// <summary> Port number that the product attempts to connect to.</summary>
                        public string Port { get { return this.root + "Port"; } }
                    }


                    /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                    public class _Listener
                    {
                        /// <summary>
                        /// This is the dotted prefix of the generic TCP server listener and always
                        /// ends in "Listener.".
                        /// </summary>
                        private readonly string root;

                        /// <summary>
                        /// The generic TCP server root passed in already ends with a dot.
                        /// </summary>
                        internal _Listener(string parentRoot)
                        {
                            // For example, "…P1.GenericTCPServer." gives
                            // "…P1.GenericTCPServer.Listener.".
                            this.root = string.Format("{0}Listener.", parentRoot);
                        }

                        /// <summary> Enables or disables the listener port on the product.</summary>
                        public string Enabled { get { return this.root + "Enabled"; } }
                        /// <summary> Port number that clients can use to establish a TCP connection to the product.</summary>
                        public string Port { get { return this.root + "Port"; } }

                        /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                        public _KeepAlive KeepAlive
                        {
                            // A new accessor is built on every read, rooted at "<listener
                            // root>KeepAlive.".
                            get { return new _KeepAlive(this.root); }
                        }

                        /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                        public class _KeepAlive
                        {
                            /// <summary>
                            /// This is the dotted prefix of the listener keep-alive settings and
                            /// always ends in "KeepAlive.".
                            /// </summary>
                            private readonly string root;

                            /// <summary>
                            /// The listener root passed in already ends with a dot.
                            /// </summary>
                            internal _KeepAlive(string parentRoot)
                            {
                                // For example, "…GenericTCPServer.Listener." gives
                                // "…GenericTCPServer.Listener.KeepAlive.", which is five levels
                                // below the port manager root.
                                this.root = string.Format("{0}KeepAlive.", parentRoot);
                            }

                            /// <summary> Enables or disables the listener keep alive.</summary>
                            public string Enabled { get { return this.root + "Enabled"; } }
                            /// <summary> Time between keep alive packets.</summary>
                            public string Timeout { get { return this.root + "Timeout"; } }
                        }
                    }

                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _PTZServer
                {
                    /// <summary>
                    /// This is the dotted prefix of the PTZ server under one port and always ends
                    /// in "PTZServer.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The port root passed in already ends with a dot.
                    /// </summary>
                    internal _PTZServer(string parentRoot)
                    {
                        // For example, "Root.PortManager.P2." gives
                        // "Root.PortManager.P2.PTZServer.".
                        this.root = string.Format("{0}PTZServer.", parentRoot);
                    }

                    /// <summary> Enables or disables the PTZ server port. Allows clients who are connected to the product to use camera or video parameters, and also controlled the attached pan/tilt/zoom devices. </summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _SerialCGI
                {
                    /// <summary>
                    /// This is the dotted prefix of the serial CGI settings under one port and
                    /// always ends in "SerialCGI.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The port root passed in already ends with a dot.
                    /// </summary>
                    internal _SerialCGI(string parentRoot)
                    {
                        // For example, "Root.PortManager.P2." gives
                        // "Root.PortManager.P2.SerialCGI.".
                        this.root = string.Format("{0}SerialCGI.", parentRoot);
                    }

                    /// <summary> Enables or disables the classic serial communication port.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _RemotePortServer
                {
                    /// <summary>
                    /// This is the dotted prefix of the remote port server under one port and
                    /// always ends in "RemotePortServer.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The port root passed in already ends with a dot.
                    /// </summary>
                    internal _RemotePortServer(string parentRoot)
                    {
                        // For example, "Root.PortManager.P3." gives
                        // "Root.PortManager.P3.RemotePortServer.".
                        this.root = string.Format("{0}RemotePortServer.", parentRoot);
                    }

                    /// <summary> IP address of clients who are allowed to connect to the remote port server. Clients can also use asterisk (*) as a wildcard to open a segment of the network range for access such as 192.168.0.* or 192.168.0.0/255.255.255.0.</summary>
                    public string AllowedIPAddresses { get { return this.root + "AllowedIPAddresses"; } }
                    /// <summary> Authentication key which must be reported during setting up a remote port server connection.</summary>
                    public string AuthenticationKey { get { return this.root + "AuthenticationKey"; } }
                    /// <summary> Enables or disables the remote port server.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> Time to close the connection when inactivity.</summary>
                    public string Timeout { get { return this.root + "Timeout"; } }

                    /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                    public _Listener Listener
                    {
                        // A new accessor is built on every read. This is the listener type nested
                        // in the remote port server, which has only a Port path and no keep-alive
                        // group.
                        get { return new _Listener(this.root); }
                    }

                    /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                    public class _Listener
                    {
                        /// <summary>
                        /// This is the dotted prefix of the remote port server listener and always
                        /// ends in "Listener.".
                        /// </summary>
                        private readonly string root;

                        /// <summary>
                        /// The remote port server root passed in already ends with a dot.
                        /// </summary>
                        internal _Listener(string parentRoot)
                        {
                            // For example, "…P3.RemotePortServer." gives
                            // "…P3.RemotePortServer.Listener.".
                            this.root = string.Format("{0}Listener.", parentRoot);
                        }

                        /// <summary> The local port to which a remote port client can connect to. If missing the unused TCP port closest to the highest port number will be used</summary>
                        public string Port { get { return this.root + "Port"; } }
                    }

                }
            }
        }
    }
}
