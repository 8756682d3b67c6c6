namespace IxtaLin
{
    using Telvonex.Core.Contracts;

    public static partial class Parameters
    {
        /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
        public partial class _Network
        {
            /// <summary>
            /// Container of several paths, not all accessible with readonly permission.
            /// Quality of Service is a component for controlling bandwidth utilization.
            /// </summary>
            public partial class _QoS
            {
                /// <summary> Access to __Class</summary>
                public _Class Class(int index)
                {
                    // Negative indexes are rejected before any path is built, so a caller can
                    // never produce a segment such as "Class-1".
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    // The index becomes a numbered group, so with a parent root of "Network.QoS."
                    // index 2 gives the root "Network.QoS.Class2.".
                    return new _Class(root, index.ToString());
                }

                /// <summary> Access to all __Class</summary>
                public _Class Class_All
                {
                    // The wildcard group uses "*" in place of the class keyword and number, so
                    // every property below it matches all numbered classes at once.
                    get { return new _Class(root, "*"); }
                }

                /// <summary>
                /// Container of several paths, not all accessible with readonly permission.
                /// Classes are used to define network priorities using DSCP values.
                /// </summary>
                public class _Class
                {
                    /// <summary>
                    /// Holds the full dotted prefix, ending with a dot, that each property appends
                    /// its own name to.
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The template is either a decimal index or "*"; any other text is taken as an
                    /// index and placed after the keyword unchanged.
                    /// </summary>
                    internal _Class(string parentRoot, string template)
                    {
                        // The keyword is dropped only for the exact string "*", so a wildcard root
                        // reads "Network.QoS.*." rather than "Network.QoS.Class*.".
                        var keyword = template.Equals("*") ? string.Empty : "Class";
                        // The trailing dot is added here, so property getters must append a bare
                        // name without a leading dot. For example, "Network.QoS." with "3" gives
                        // "Network.QoS.Class3.", and DSCP then yields "Network.QoS.Class3.DSCP".
                        this.root = string.Format("{0}{1}{2}.", parentRoot, keyword, template);
                    }

                    /// <summary> DSCP value (valid values are multiples of 4, 0-63)</summary>
                    public string DSCP { get { return this.root + "DSCP"; } }
                    /// <summary> Class description</summary>
                    public string Desc { get { return this.root + "Desc"; } }
                }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
            public class _Resolver
            {
                /// <summary>
                /// This is the dotted prefix for resolver settings and always ends in "Resolver.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root is expected to end with a dot already, because no separator is
                /// inserted before "Resolver".
                /// </summary>
                internal _Resolver(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.Resolver.".
                    this.root = string.Format("{0}Resolver.", parentRoot);
                }

                /// <summary> Name server </summary>
                public string NameServer(int index)
                {
                    // Negative indexes are rejected, so NameServer never yields a name such as
                    // "NameServer-1".
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    // The index is appended straight to "NameServer", so index 0 gives
                    // "NameServer0" and index 2 gives the same path as the NameServer2 property.
                    return this.root + string.Format("NameServer{0}", index.ToString());
                }

                /// <summary> Access to all __NameServer</summary>
                public string NameServer_All { get { return this.root + "*"; } }

                /// <summary> Name server 2</summary>
                public string NameServer2 { get { return this.root + "NameServer2"; } }
                /// <summary> List of name servers to use</summary>
                public string NameServerList { get { return this.root + "NameServerList"; } }
                /// <summary> Enable to use dynamically assigned name servers received from DHCP</summary>
                public string ObtainFromDHCP { get { return this.root + "ObtainFromDHCP"; } }
                /// <summary> Domain search. Used when searching names on networks outside internet.</summary>
                public string Search { get { return this.root + "Search"; } }
            }

            /// <summary>
            /// Container of several paths, not all accessible with readonly permission.
            /// Settings related to network routing.
            /// </summary>
            public class _Routing
            {
                /// <summary>
                /// This is the dotted prefix for routing settings and always ends in "Routing.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because the format string adds no separator
                /// in front of the group name.
                /// </summary>
                internal _Routing(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.Routing.".
                    this.root = string.Format("{0}Routing.", parentRoot);
                }

                /// <summary> Network address used to reach other networks than the locally connected.</summary>
                public string DefaultRouter { get { return this.root + "DefaultRouter"; } }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _IPv6 IPv6
                {
                    // A new accessor is built on every read, and it nests under this routing
                    // prefix, e.g. "Network.Routing.IPv6.".
                    get { return new _IPv6(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _IPv6
                {
                    /// <summary>
                    /// This is the dotted prefix of the IPv6 routing group and always ends in
                    /// "IPv6.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The routing root passed in already ends with a dot, so only the group name
                    /// and a trailing dot are added.
                    /// </summary>
                    internal _IPv6(string parentRoot)
                    {
                        // For example, "Network.Routing." becomes "Network.Routing.IPv6.", which
                        // makes DefaultRouter here distinct from the IPv4 DefaultRouter one level
                        // up.
                        this.root = string.Format("{0}IPv6.", parentRoot);
                    }

                    /// <summary> Network address used to reach other networks than the locally connected.</summary>
                    public string DefaultRouter { get { return this.root + "DefaultRouter"; } }
                }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
            public class _RTSP
            {
                /// <summary>
                /// This is the dotted prefix for RTSP settings and always ends in "RTSP.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot for the joined path to stay well-formed.
                /// </summary>
                internal _RTSP(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.RTSP.".
                    this.root = string.Format("{0}RTSP.", parentRoot);
                }

                /// <summary> Configures if the video/audio transport mode (UDP, TCP or HTTP tunneling), unicast or multicast, can be set by the client</summary>
                public string AllowClientTransportSettings { get { return this.root + "AllowClientTransportSettings"; } }
                /// <summary> Determines if the URL-path in a DESCRIBE-request can be given as an absolute URL. For example, compliance with the RTSP-standard RFC 2326 requires this functionality. On the other hand it will disable RTSP-playback with some hardware decoders.</summary>
                public string AllowPathAsURL { get { return this.root + "AllowPathAsURL"; } }
                /// <summary> RTSP authentication method when using HTTP tunneling</summary>
                public string AuthenticateOverHTTP { get { return this.root + "AuthenticateOverHTTP"; } }
                /// <summary> Forces use of HTTP authentication on the RTSP connections inside the RTSP-over-HTTP tunnel. Note: This affects only the RTSP connection, not the GET or POST URIs.</summary>
                public string AuthenticateRTSPOverHTTP { get { return this.root + "AuthenticateRTSPOverHTTP"; } }
                /// <summary> Enables/disables the RTSP server.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> RTSP port</summary>
                public string Port { get { return this.root + "Port"; } }
                /// <summary> Specify if info should be sent to the diagnostic overlay in the current RTSP-viewer (if the current RTSP-viewer supports it).</summary>
                public string ProtViewer { get { return this.root + "ProtViewer"; } }
                /// <summary> Session inactivity wait time before timeout, in seconds (0 means disabled). If the device does not receive a message from the client within it's currently ongoing session(s) within the given time (timeout), then the session(s) times out.</summary>
                public string Timeout { get { return this.root + "Timeout"; } }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
            public class _SSH
            {
                /// <summary>
                /// This is the dotted prefix for SSH settings and always ends in "SSH.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added in front of "SSH".
                /// </summary>
                internal _SSH(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.SSH.".
                    this.root = string.Format("{0}SSH.", parentRoot);
                }

                /// <summary> Enables or disables the SSH server.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
            }

            /// <summary>
            /// Container of several paths, not all accessible with readonly permission.
            /// Universal Plug and Play (UPnP™) is a set of networking protocols that allows devices to discover each other's presence on the network and establish functional network services for data sharing, communications, and entertainment.
            /// </summary>
            public class _UPnP
            {
                /// <summary>
                /// This is the dotted prefix for UPnP settings and always ends in "UPnP.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added in front of "UPnP".
                /// </summary>
                internal _UPnP(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.UPnP.".
                    this.root = string.Format("{0}UPnP.", parentRoot);
                }

                /// <summary> UPnP enabled</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> UPnP friendly name</summary>
                public string FriendlyName { get { return this.root + "FriendlyName"; } }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _NATTraversal NATTraversal
                {
                    // A fresh accessor is built on every read, and it nests under the UPnP prefix,
                    // e.g. "Network.UPnP.NATTraversal.".
                    get { return new _NATTraversal(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _NATTraversal
                {
                    /// <summary>
                    /// This is the dotted prefix of the NAT traversal group and always ends in
                    /// "NATTraversal.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The UPnP root passed in already ends with a dot.
                    /// </summary>
                    internal _NATTraversal(string parentRoot)
                    {
                        // For example, "Network.UPnP." gives "Network.UPnP.NATTraversal.", so
                        // MinPort becomes "Network.UPnP.NATTraversal.MinPort".
                        this.root = string.Format("{0}NATTraversal.", parentRoot);
                    }

                    /// <summary> Indicates whether NAT traversal is working properly.</summary>
                    public string Active { get { return this.root + "Active"; } }
                    /// <summary> Enable NAT traversal for UPnP™ compliant device.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> External IP address or DDNS host name</summary>
                    public string ExternalIPAddress { get { return this.root + "ExternalIPAddress"; } }
                    /// <summary> Largest port number used for port mapping</summary>
                    public string MaxPort { get { return this.root + "MaxPort"; } }
                    /// <summary> Smallest port number used for port mapping</summary>
                    public string MinPort { get { return this.root + "MinPort"; } }
                    /// <summary> Router description</summary>
                    public string Router { get { return this.root + "Router"; } }
                }
            }

            /// <summary>
            /// Container of several paths, not all accessible with readonly permission.
            /// Auto update of volatile, non persistent, host name (for devices configured by DHCP).
            /// </summary>
            public class _VolatileHostName
            {
                /// <summary>
                /// This is the dotted prefix for volatile host name settings and always ends in
                /// "VolatileHostName.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added before the group
                /// name.
                /// </summary>
                internal _VolatileHostName(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.VolatileHostName.".
                    this.root = string.Format("{0}VolatileHostName.", parentRoot);
                }

                /// <summary> Hostname sent at DHCP discovery/request (default is “brand-product-serialnumber”).</summary>
                public string HostName { get { return this.root + "HostName"; } }
                /// <summary> Enable to use hostname received from DHCP.</summary>
                public string ObtainFromDHCP { get { return this.root + "ObtainFromDHCP"; } }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
            public class _ZeroConf
            {
                /// <summary>
                /// This is the dotted prefix for ZeroConf settings and always ends in "ZeroConf.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added before the group
                /// name.
                /// </summary>
                internal _ZeroConf(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.ZeroConf.".
                    this.root = string.Format("{0}ZeroConf.", parentRoot);
                }

                /// <summary> Read only parameter indicating if ZeroConf is enabled and has a valid ZeroConf IP address.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> IP address which takes effect when no other IP address is available. If configured it keeps the ZeroConf IP address after reboot.</summary>
                public string Fallback { get { return this.root + "Fallback"; } }
                /// <summary> Read only parameter indicating current ZeroConf IP address.</summary>
                public string IPAddress { get { return this.root + "IPAddress"; } }
                /// <summary> Read only parameter indicating current ZeroConf subnet mask</summary>
                public string SubnetMask { get { return this.root + "SubnetMask"; } }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
            public class _ARPPingIPAddress
            {
                /// <summary>
                /// This is the dotted prefix for ARP ping settings and always ends in
                /// "ARPPingIPAddress.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added before the group
                /// name.
                /// </summary>
                internal _ARPPingIPAddress(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.ARPPingIPAddress.".
                    this.root = string.Format("{0}ARPPingIPAddress.", parentRoot);
                }

                /// <summary> Allow ARP ping to set IP address in device.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
            public class _Wireless
            {
                /// <summary>
                /// This is the dotted prefix for wireless settings and always ends in "Wireless.".
                /// Every nested wireless group is built from it.
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added before "Wireless".
                /// </summary>
                internal _Wireless(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.Wireless.".
                    this.root = string.Format("{0}Wireless.", parentRoot);
                }

                /// <summary> The same SSID (including case sensitiveness) must be used in both the Access Point and the wireless device. The SSID is automatically set.</summary>
                public string ESSID { get { return this.root + "ESSID"; } }
                /// <summary> The radio mode. Verify that the selected radio mode is supported by your AP.</summary>
                public string MODE { get { return this.root + "MODE"; } }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _RTS RTS
                {
                    // A new accessor is built on every read, rooted at "<wireless root>RTS.".
                    get { return new _RTS(this.root); }
                }

                /// <summary> Wireless security. Contains admin and readonly parameters.</summary>
                public _W W(int index)
                {
                    // Negative indexes are rejected before the numbered security group is built.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    // The index becomes the "W" group number, so index 1 under "Network.Wireless."
                    // gives "Network.Wireless.W1.".
                    return new _W(root, index.ToString());
                }

                /// <summary> Wireless security. Contains admin and readonly parameters.</summary>
                public _W W_All
                {
                    // This is the wildcard form of the security group, rooted at
                    // "Network.Wireless.*." with no "W" keyword, so it matches every numbered
                    // group.
                    get { return new _W(root, "*"); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _Wlwd Wlwd
                {
                    // A new accessor is built on every read, rooted at "<wireless root>Wlwd.".
                    get { return new _Wlwd(this.root); }
                }

                /// <summary>
                /// Container of several paths, not all accessible with readonly permission.
                /// WPS is a wireless security setup standard. It's designed to allow easy and secure setup of a wireless network.
                /// </summary>
                public _WPS WPS
                {
                    // A new accessor is built on every read, rooted at "<wireless root>WPS.".
                    get { return new _WPS(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _WEP WEP
                {
                    // A new accessor is built on every read, rooted at "<wireless root>WEP.".
                    get { return new _WEP(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _RTS
                {
                    /// <summary>
                    /// This is the dotted prefix of the RTS group and always ends in "RTS.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The wireless root passed in already ends with a dot.
                    /// </summary>
                    internal _RTS(string parentRoot)
                    {
                        // For example, "Network.Wireless." gives "Network.Wireless.RTS.".
                        this.root = string.Format("{0}RTS.", parentRoot);
                    }

                    /// <summary> Enables / disables RTS.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> Size of packets that will trigger RTS.</summary>
                    public string Threshold { get { return this.root + "Threshold"; } }
                }

                /// <summary>
                /// Container of several paths, not all accessible with readonly permission.
                /// Wireless security. Contains admin and readonly parameters.
                /// </summary>
                public class _W
                {
                    /// <summary>
                    /// This holds the prefix of one numbered security group, or of the wildcard
                    /// over all of them, and always ends with a dot.
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The template is either a decimal index or exactly "*"; only "*" changes the
                    /// shape of the path.
                    /// </summary>
                    internal _W(string parentRoot, string template)
                    {
                        // With "*" the "W" keyword is left out, so the result is "…Wireless.*."
                        // and not "…Wireless.W*.".
                        var keyword = template.Equals("*") ? string.Empty : "W";
                        // For example, "Network.Wireless." with "0" gives "Network.Wireless.W0.",
                        // and Key then yields "Network.Wireless.W0.Key".
                        this.root = string.Format("{0}{1}{2}.", parentRoot, keyword, template);
                    }

                    /// <summary> Enable/disable encryption. If set to <strong>on</strong> a secure connection is required. The camera will refuse non-secure connections. The wireless client configuration must then also be properly configured to use encryption.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> Only for WEP. Passphrase generation method used for setting the password in supported devices.</summary>
                    public string GenerationMethod { get { return this.root + "GenerationMethod"; } }
                    /// <summary> Security password, hexadecimal. 10 characters for 64-bit WEP and 26 characters for 128-bit WEP. Must match the setting on the AP. </summary>
                    public string Key { get { return this.root + "Key"; } }
                    /// <summary> Security type. Only enterprise eap-tls is configurable. Other security is set by tools.</summary>
                    public string Method { get { return this.root + "Method"; } }
                    /// <summary> ASCII string, 8-15 characters long. The passphrase algorithm converts this passphrase to an 128 bit network key. This string must be the same on all your WEP devices, both on the AP and the clients. The cam subtype devices are configured through the standard H.264 web client. The other devices are configured through installation tools available on the product CD.</summary>
                    public string Passphrase { get { return this.root + "Passphrase"; } }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _Wlwd
                {
                    /// <summary>
                    /// This is the dotted prefix of the Wlwd group and always ends in "Wlwd.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The wireless root passed in already ends with a dot.
                    /// </summary>
                    internal _Wlwd(string parentRoot)
                    {
                        // For example, "Network.Wireless." gives "Network.Wireless.Wlwd.".
                        this.root = string.Format("{0}Wlwd.", parentRoot);
                    }

                    /// <summary> Enables / disables wlwd.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                }

                /// <summary>
                /// Container of several paths, not all accessible with readonly permission.
                /// WPS is a wireless security setup standard. It's designed to allow easy and secure setup of a wireless network.
                /// </summary>
                public class _WPS
                {
                    /// <summary>
                    /// This is the dotted prefix of the WPS group and always ends in "WPS.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The wireless root passed in already ends with a dot.
                    /// </summary>
                    internal _WPS(string parentRoot)
                    {
                        // For example, "Network.Wireless." gives "Network.Wireless.WPS.".
                        this.root = string.Format("{0}WPS.", parentRoot);
                    }

                    /// <summary>
                    /// Container of several paths, not all accessible with readonly permission.
                    /// Push Button Configuration.
                    /// </summary>
                    public _PBC PBC
                    {
                        // A new accessor is built on every read, rooted at "<WPS root>PBC.".
                        get { return new _PBC(this.root); }
                    }

                    /// <summary>
                    /// Container of several paths, not all accessible with readonly permission.
                    /// Push Button Configuration.
                    /// </summary>
                    public class _PBC
                    {
                        /// <summary>
                        /// This is the dotted prefix of the push button group and always ends in
                        /// "PBC.".
                        /// </summary>
                        private readonly string root;

                        /// <summary>
                        /// The WPS root passed in already ends with a dot.
                        /// </summary>
                        internal _PBC(string parentRoot)
                        {
                            // For example, "Network.Wireless.WPS." gives
                            // "Network.Wireless.WPS.PBC.".
                            this.root = string.Format("{0}PBC.", parentRoot);
                        }

                        /// <summary> Enables / disables the WPS Push Button method for adding network nodes. </summary>
                        public string Enabled { get { return this.root + "Enabled"; } }
                    }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _WEP
                {
                    /// <summary>
                    /// This is the dotted prefix of the WEP group and always ends in "WEP.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The wireless root passed in already ends with a dot.
                    /// </summary>
                    internal _WEP(string parentRoot)
                    {
                        // For example, "Network.Wireless." gives "Network.Wireless.WEP.".
                        this.root = string.Format("{0}WEP.", parentRoot);
                    }

                    /// <summary> Default key index. Must be one of 1-4. The key with this key index must match the setting in the AP.</summary>
                    public string ActiveKey { get { return this.root + "ActiveKey"; } }
                    /// <summary> Authentication algorithm. Only supported with standard WEP. Shared with Open can be tried to find the correct algorithm. With Mixed, multiple algorithms are supported for different clients simultaneously in the same network.</summary>
                    public string Authentication { get { return this.root + "Authentication"; } }
                    /// <summary> Enable/disable encryption. If set to <strong>on</strong> a secure connection is required. The camera will refuse non-secure connections. The wireless client configuration must then also be properly configured to use encryption.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> Only for WEP. Passphrase generation method used for setting the password in supported devices.</summary>
                    public string GenerationMethod { get { return this.root + "GenerationMethod"; } }
                    /// <summary> Security password 1, hexadecimal. 10 characters for 64-bit WEP and 26 characters for 128-bit WEP. Must match the setting on the AP. </summary>
                    public string Key(int index)
                    {
                        // Only a negative index is rejected here; there is no upper bound, so an
                        // index above 4 still produces a path.
                        Parameter.Requires(index >= 0, "index must be greater than or zero");
                        // The index is appended to "Key", so index 3 gives
                        // "Network.Wireless.WEP.Key3", the same path as the Key3 property.
                        return this.root + string.Format("Key{0}", index.ToString());
                    }

                    /// <summary> Security password, hexadecimal. 10 characters for 64-bit WEP and 26 characters for 128-bit WEP. Must match the setting on the AP. </summary>
                    public string Key_All { get { return this.root + "*"; } }
                    /// <summary> Security password 2, hexadecimal. 10 characters for 64-bit WEP and 26 characters for 128-bit WEP. Must match the setting on the AP. </summary>
                    public string Key2 { get { return this.root + "Key2"; } }
                    /// <summary> Security password 3, hexadecimal. 10 characters for 64-bit WEP and 26 characters for 128-bit WEP. Must match the setting on the AP. </summary>
                    public string Key3 { get { return this.root + "Key3"; } }
                    /// <summary> Security password 4, hexadecimal. 10 characters for 64-bit WEP and 26 characters for 128-bit WEP. Must match the setting on the AP. </summary>
                    public string Key4 { get { return this.root + "Key4"; } }
                    /// <summary> Length of the keys in bit. Only 64 and 128 bit keys are supported.</summary>
                    public string KeyLength { get { return this.root + "KeyLength"; } }
                    /// <summary> ASCII string, 8-15 characters long. The passphrase algorithm converts this passphrase to an 128 bit network key. This string must be the same on all your WEP devices, both on the AP and the clients. The cam subtype devices are configured through the standard H.264 web client. The other devices are configured through installation tools available on the product CD.</summary>
                    public string Passphrase { get { return this.root + "Passphrase"; } }
                }
            }

            /// <summary>
            /// Container of several paths, not all accessible with readonly permission.
            /// Access to RTSP over TLS/SSL.
            /// </summary>
            public class _RTSPS
            {
                /// <summary>
                /// This is the dotted prefix for RTSP over TLS settings and always ends in
                /// "RTSPS.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added before "RTSPS".
                /// </summary>
                internal _RTSPS(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.RTSPS.", which keeps
                    // these paths apart from the plain RTSP group.
                    this.root = string.Format("{0}RTSPS.", parentRoot);
                }

                /// <summary> Configures if the video/audio transport mode (UDP, TCP or HTTP tunneling), unicast or multicast, can be set by the client</summary>
                public string AllowClientTransportSettings { get { return this.root + "AllowClientTransportSettings"; } }
                /// <summary> Enables access to RTSP over TLS/SSL using a device certificate or a user uploaded certificate.</summary>
                public string CertificateId { get { return this.root + "CertificateId"; } }
                /// <summary> Enables/disables the RTSPS server.</summary>
                public string Enabled { get { return this.root + "Enabled"; } }
                /// <summary> RTSP port</summary>
                public string Port { get { return this.root + "Port"; } }
                /// <summary> Session inactivity wait time before timeout, in seconds (0 means disabled). If the device does not receive a message from the client within its currently ongoing session(s) within the given time (timeout), then the session(s) times out.</summary>
                public string Timeout { get { return this.root + "Timeout"; } }
            }

            /// <summary>
            /// Container of several paths, not all accessible with readonly permission.
            /// Link Layer Discovery Protocol (LLDP)
            /// </summary>
            public class _LLDP
            {
                /// <summary>
                /// This is the dotted prefix for LLDP settings and always ends in "LLDP.".
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The parent root must end with a dot, because none is added before "LLDP".
                /// </summary>
                internal _LLDP(string parentRoot)
                {
                    // For example, a parent of "Network." gives "Network.LLDP.".
                    this.root = string.Format("{0}LLDP.", parentRoot);
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public _POE POE
                {
                    // A new accessor is built on every read, rooted at "<LLDP root>POE.".
                    get { return new _POE(this.root); }
                }

                /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
                public class _POE
                {
                    /// <summary>
                    /// This is the dotted prefix of the LLDP PoE group and always ends in "POE.".
                    /// </summary>
                    private readonly string root;

                    /// <summary>
                    /// The LLDP root passed in already ends with a dot.
                    /// </summary>
                    internal _POE(string parentRoot)
                    {
                        // For example, "Network.LLDP." gives "Network.LLDP.POE.".
                        this.root = string.Format("{0}POE.", parentRoot);
                    }

                    /// <summary> Enable transmission of PoE information to support the LLDP-MED protocol extension for PoE negotiation.</summary>
                    public string Enabled { get { return this.root + "Enabled"; } }
                    /// <summary> Maximum PoE power draw in mW. A value of 0 means that the LLDP can't give any accurate or approximate value for the maximum available PoE power.</summary>
                    public string MaxPower { get { return this.root + "MaxPower"; } }
                    /// <summary> Device's PoE class based on negotiation by power via MDI which is an IEEE802.3af compliant PoE feature. </summary>
                    public string PoeClass { get { return this.root + "PoeClass"; } }
                }
            }
        }
    }
}
