/*
 * Produces dotted parameter names for the network settings tree. _Network appends 'Network.' to
 * its parent root, and its plain getters append a setting name. Sub-group getters construct a new
 * child from the current prefix, which appends its own segment and a dot, so names grow one
 * segment per nesting level. Indexed groups such as eth and Interface.I add a letter and number,
 * or a bare '*' from their _All getter. With parent root P, Interface.I(0).dot1x.EAPTLS.Identity
 * yields P + 'Network.Interface.I0.dot1x.EAPTLS.Identity'. Every object keeps only a read-only
 * prefix and is rebuilt on each access.
 */
namespace IxtaLin
{
    using System;
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public partial class _Network
        {
            /// <summary>
            /// Ends in a dot after construction. Every getter and child constructor in this class
            /// concatenates onto it without adding a separator.
            /// </summary>
            private readonly string root;
            /// <summary>
            /// Parent root P becomes P + 'Network.'. P has to be empty or end in a dot, otherwise
            /// the segments run together.
            /// </summary>
            internal _Network(string parentRoot) { this.root = string.Format("{0}Network.", parentRoot); }
            public string Autoneg
            {
                get { return this.root + "Autoneg"; }
            }
            public string BootProto
            {
                get { return this.root + "BootProto"; }
            }
            /// <summary>
            /// This is the network-wide Broadcast name. Per-port and per-interface names with the
            /// same last segment sit under eth(n), Interface.I(n).Active and Interface.I(n).Manual,
            /// and only the prefix tells them apart.
            /// </summary>
            public string Broadcast
            {
                get { return this.root + "Broadcast"; }
            }
            public string DNSServer1
            {
                get { return this.root + "DNSServer1"; }
            }
            public string DNSServer2
            {
                get { return this.root + "DNSServer2"; }
            }
            public string DefaultRouter
            {
                get { return this.root + "DefaultRouter"; }
            }
            public string DomainName
            {
                get { return this.root + "DomainName"; }
            }
            public string Enabled
            {
                get { return this.root + "Enabled"; }
            }
            public string HostName
            {
                get { return this.root + "HostName"; }
            }
            public string IPAddress
            {
                get { return this.root + "IPAddress"; }
            }
            public string InterfaceSelectMode
            {
                get { return this.root + "InterfaceSelectMode"; }
            }
            public string Media
            {
                get { return this.root + "Media"; }
            }
            public string SubnetMask
            {
                get { return this.root + "SubnetMask"; }
            }
            /// <summary>
            /// The lower-case 'tcp' is emitted exactly as written, because the getter just appends
            /// the literal: P + 'Network.tcpECN'.
            /// </summary>
            public string tcpECN
            {
                get { return this.root + "tcpECN"; }
            }
            // direct nest: [param].[subID]  =  Network.RTP
            public _RTP RTP
            {
                // Every read of RTP constructs a new _RTP, and each sub-group getter below behaves
                // the same way. Hold a local when many names from one group are needed.
                get
                {
                    return new _RTP(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.HTTP
            public _HTTP HTTP
            {
                get
                {
                    return new _HTTP(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.TelvonexNS
            public _TelvonexNS TelvonexNS
            {
                get
                {
                    return new _TelvonexNS(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.Bonjour
            public _Bonjour Bonjour
            {
                get
                {
                    return new _Bonjour(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.DHCP
            public _DHCP DHCP
            {
                get
                {
                    return new _DHCP(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.DNSUpdate
            public _DNSUpdate DNSUpdate
            {
                get
                {
                    return new _DNSUpdate(this.root);
                }
            }
            // indirect nest: [param].[subID]
            public _eth eth(int index)
            {
                // Only non-negative indices pass the condition. eth(0) leads to P +
                // 'Network.eth0.', and eth(1).MACAddress to P + 'Network.eth1.MACAddress'.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _eth(this.root, index.ToString());
            }

            // indirect nest: [param].[subID|*]
            public _eth eth_All
            {
                get
                {
                    // '*' gives P + 'Network.*.', because the 'eth' letters are left out along
                    // with the number.
                    return new _eth(this.root, "*");
                }
            }

            // direct nest: [param].[subID]  =  Network.Filter
            public _Filter Filter
            {
                get
                {
                    return new _Filter(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.FTP
            public _FTP FTP
            {
                get
                {
                    return new _FTP(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.Interface
            public _Interface Interface
            {
                get
                {
                    return new _Interface(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.IPv6
            public _IPv6 IPv6
            {
                get
                {
                    // Inside _Network the simple name _IPv6 resolves to the class declared
                    // directly in _Network, not the _IPv6 nested in _eth. The prefix here is
                    // therefore P + 'Network.IPv6.'.
                    return new _IPv6(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.QoS
            public _QoS QoS
            {
                get
                {
                    return new _QoS(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.Resolver
            public _Resolver Resolver
            {
                // Like the other sub-group getters, this passes this.root unchanged. The child's
                // constructor decides which segment is added.
                get
                {
                    return new _Resolver(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.Routing
            public _Routing Routing
            {
                get
                {
                    return new _Routing(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.RTSP
            public _RTSP RTSP
            {
                get
                {
                    return new _RTSP(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.SSH
            public _SSH SSH
            {
                get
                {
                    return new _SSH(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.UPnP
            public _UPnP UPnP
            {
                get
                {
                    return new _UPnP(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.VolatileHostName
            public _VolatileHostName VolatileHostName
            {
                get
                {
                    return new _VolatileHostName(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.ZeroConf
            public _ZeroConf ZeroConf
            {
                get
                {
                    return new _ZeroConf(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.ARPPingIPAddress
            public _ARPPingIPAddress ARPPingIPAddress
            {
                get
                {
                    return new _ARPPingIPAddress(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.Wireless
            public _Wireless Wireless
            {
                get
                {
                    return new _Wireless(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.RTSPS
            public _RTSPS RTSPS
            {
                get
                {
                    return new _RTSPS(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Network.LLDP
            public _LLDP LLDP
            {
                get
                {
                    return new _LLDP(this.root);
                }
            }
            
            /// <summary>
            /// Holds flat RTP settings under P + 'Network.RTP.', plus indexed entries reached
            /// through R(index) and R_All.
            /// </summary>
            public class _RTP
            {
                private readonly string root;
                /// <summary>
                /// Given the network root P + 'Network.', this produces P + 'Network.RTP.'.
                /// </summary>
                internal _RTP(string parentRoot) { this.root = string.Format("{0}RTP.", parentRoot); }

                public string AudioDSCP
                {
                    get { return this.root + "AudioDSCP"; }
                }
                public string EndPort
                {
                    get { return this.root + "EndPort"; }
                }
                public string InternallyTaggedMulticastEnabled
                {
                    get { return this.root + "InternallyTaggedMulticastEnabled"; }
                }
                public string MetadataDSCP
                {
                    get { return this.root + "MetadataDSCP"; }
                }
                /// <summary>
                /// This is only a name. R(index) never consults the value, so an index above the
                /// configured group count still builds a name.
                /// </summary>
                public string NbrOfRTPGroups
                {
                    get { return this.root + "NbrOfRTPGroups"; }
                }
                public string OnvifReplayExt
                {
                    get { return this.root + "OnvifReplayExt"; }
                }
                public string StartPort
                {
                    get { return this.root + "StartPort"; }
                }
                public string VideoDSCP
                {
                    get { return this.root + "VideoDSCP"; }
                }
                // indirect nest: [param].[subID]
                public _R R(int index)
                {
                    // Zero and above are admitted. R(2) gives the prefix P + 'Network.RTP.R2.'.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _R(this.root, index.ToString());
                }

                // indirect nest: [param].[subID|*]
                public _R R_All
                {
                    get
                    {
                        return new _R(this.root, "*");
                    }
                }

                /// <summary>
                /// Holds the settings of one RTP entry. Because the constructor is internal and
                /// takes the template, code outside the assembly obtains instances only through
                /// R(index) or R_All.
                /// </summary>
                public class _R
                {
                    private readonly string root;
                    /// <summary>
                    /// With template '*' the letter is left out, so R_All.TTL yields P +
                    /// 'Network.RTP.*.TTL'. With template '5', VideoPort yields P +
                    /// 'Network.RTP.R5.VideoPort'.
                    /// </summary>
                    internal _R(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "R", template); }

                    public string AlwaysMulticastAudio
                    {
                        get { return this.root + "AlwaysMulticastAudio"; }
                    }
                    public string AlwaysMulticastProfile
                    {
                        get { return this.root + "AlwaysMulticastProfile"; }
                    }
                    public string AlwaysMulticastVideo
                    {
                        get { return this.root + "AlwaysMulticastVideo"; }
                    }
                    public string AudioAddress
                    {
                        get { return this.root + "AudioAddress"; }
                    }
                    public string AudioPort
                    {
                        get { return this.root + "AudioPort"; }
                    }
                    public string TTL
                    {
                        get { return this.root + "TTL"; }
                    }
                    public string VideoAddress
                    {
                        get { return this.root + "VideoAddress"; }
                    }
                    public string VideoPort
                    {
                        get { return this.root + "VideoPort"; }
                    }
                }
            }
            
            public class _HTTP
            {
                private readonly string root;
                /// <summary>
                /// A flat group with no nesting. For example, AuthenticationPolicySet yields P +
                /// 'Network.HTTP.AuthenticationPolicySet'.
                /// </summary>
                internal _HTTP(string parentRoot) { this.root = string.Format("{0}HTTP.", parentRoot); }

                public string AuthenticationPolicy
                {
                    get { return this.root + "AuthenticationPolicy"; }
                }
                public string AuthenticationPolicySet
                {
                    get { return this.root + "AuthenticationPolicySet"; }
                }
                public string AuthenticationWithQop
                {
                    get { return this.root + "AuthenticationWithQop"; }
                }
            }
            
            /// <summary>
            /// A flat group with no sub-groups. ServerList yields P +
            /// 'Network.TelvonexNS.ServerList'.
            /// </summary>
            public class _TelvonexNS
            {
                private readonly string root;
                /// <summary>
                /// Appends "TelvonexNS." to the network root. Setting names follow directly.
                /// </summary>
                internal _TelvonexNS(string parentRoot) { this.root = string.Format("{0}TelvonexNS.", parentRoot); }

                public string CheckIPAddress
                {
                    get { return this.root + "CheckIPAddress"; }
                }
                public string CheckPeriod
                {
                    get { return this.root + "CheckPeriod"; }
                }
                public string CheckTTL
                {
                    get { return this.root + "CheckTTL"; }
                }
                public string Enabled
                {
                    get { return this.root + "Enabled"; }
                }
                public string LockButton
                {
                    get { return this.root + "LockButton"; }
                }
                public string ServerLink
                {
                    get { return this.root + "ServerLink"; }
                }
                public string ServerList
                {
                    get { return this.root + "ServerList"; }
                }
                public string ServerPath
                {
                    get { return this.root + "ServerPath"; }
                }
                public string UpdatePeriod
                {
                    get { return this.root + "UpdatePeriod"; }
                }
            }
            
            public class _Bonjour
            {
                private readonly string root;
                /// <summary>
                /// Produces P + 'Network.Bonjour.' as the prefix for its two names.
                /// </summary>
                internal _Bonjour(string parentRoot) { this.root = string.Format("{0}Bonjour.", parentRoot); }

                public string Enabled
                {
                    get { return this.root + "Enabled"; }
                }
                public string FriendlyName
                {
                    get { return this.root + "FriendlyName"; }
                }
            }
            
            /// <summary>
            /// Mixes plain names with one indexed name that is a complete leaf rather than a group
            /// prefix.
            /// </summary>
            public class _DHCP
            {
                private readonly string root;
                internal _DHCP(string parentRoot) { this.root = string.Format("{0}DHCP.", parentRoot); }

                public string Fqdn
                {
                    get { return this.root + "Fqdn"; }
                }
                public string IPCheckEnabled
                {
                    get { return this.root + "IPCheckEnabled"; }
                }
                public string Retries
                {
                    get { return this.root + "Retries"; }
                }
                /// <summary>
                /// Unlike the group builders, this returns a complete name with the index fused to
                /// the text and no trailing dot. Index 0 gives P +
                /// 'Network.DHCP.StoreIPAddresseth0'.
                /// </summary>
                public string StoreIPAddresseth(int index)
                {
                    // The non-negative condition is evaluated before the name is formed.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return root + string.Format("StoreIPAddresseth{0}", index.ToString());
                }

                public string StoreIPAddresseth_All
                {
                    get
                    {
                        // string.Format with no arguments returns '*' unchanged, so the result is
                        // P + 'Network.DHCP.*'.
                        return root + string.Format("*");
                    }
                }
                public string Timeout
                {
                    get { return this.root + "Timeout"; }
                }
                public string VendorClass
                {
                    get { return this.root + "VendorClass"; }
                }
            }
            
            public class _DNSUpdate
            {
                private readonly string root;
                /// <summary>
                /// Produces P + 'Network.DNSUpdate.' for its three names.
                /// </summary>
                internal _DNSUpdate(string parentRoot) { this.root = string.Format("{0}DNSUpdate.", parentRoot); }

                public string DNSName
                {
                    get { return this.root + "DNSName"; }
                }
                public string Enabled
                {
                    get { return this.root + "Enabled"; }
                }
                public string TTL
                {
                    get { return this.root + "TTL"; }
                }
            }
            
            /// <summary>
            /// Builds a per-port prefix from the network root, using 'eth' plus the index, or '*'
            /// alone. Its flat names and its IPv6 sub-group all extend that prefix.
            /// </summary>
            public class _eth
            {
                private readonly string root;
                /// <summary>
                /// Template '3' gives P + 'Network.eth3.', and template '*' gives P + 'Network.*.'.
                /// </summary>
                internal _eth(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "eth", template); }

                public string Broadcast
                {
                    get { return this.root + "Broadcast"; }
                }
                public string IPAddress
                {
                    get { return this.root + "IPAddress"; }
                }
                public string MACAddress
                {
                    get { return this.root + "MACAddress"; }
                }
                public string SubnetMask
                {
                    get { return this.root + "SubnetMask"; }
                }
                // direct nest: [param].[subID]  =  Network.eth.IPv6
                public _IPv6 IPv6
                {
                    get
                    {
                        // Resolves to the _IPv6 nested in _eth, giving for example P +
                        // 'Network.eth3.IPv6.'. The network-level _IPv6 has different names.
                        return new _IPv6(this.root);
                    }
                }
                
                /// <summary>
                /// Offers only IPAddresses. It shares its class name with _Network._IPv6, so code
                /// outside _eth has to qualify it as _eth._IPv6.
                /// </summary>
                public class _IPv6
                {
                    private readonly string root;
                    internal _IPv6(string parentRoot) { this.root = string.Format("{0}IPv6.", parentRoot); }

                    public string IPAddresses
                    {
                        get { return this.root + "IPAddresses"; }
                    }
                }
            }
            
            public class _Filter
            {
                private readonly string root;
                /// <summary>
                /// Adds 'Filter.' and holds one flag plus two sub-groups, Input and Log.
                /// </summary>
                internal _Filter(string parentRoot) { this.root = string.Format("{0}Filter.", parentRoot); }

                public string Enabled
                {
                    get { return this.root + "Enabled"; }
                }
                // direct nest: [param].[subID]  =  Network.Filter.Input
                public _Input Input
                {
                    get
                    {
                        return new _Input(this.root);
                    }
                }
                // direct nest: [param].[subID]  =  Network.Filter.Log
                public _Log Log
                {
                    get
                    {
                        // Inside _Filter, the name _Log binds to the nested class rather than
                        // Parameters._Log, because the nested declaration is found first. The
                        // prefix becomes P + 'Network.Filter.Log.'.
                        return new _Log(this.root);
                    }
                }
                
                public class _Input
                {
                    private readonly string root;
                    internal _Input(string parentRoot) { this.root = string.Format("{0}Input.", parentRoot); }

                    public string AcceptAddresses
                    {
                        get { return this.root + "AcceptAddresses"; }
                    }
                    public string Policy
                    {
                        get { return this.root + "Policy"; }
                    }
                }
                
                /// <summary>
                /// Has the same name as Parameters._Log but is a separate type with only Enabled.
                /// Outside _Filter, refer to it as _Filter._Log.
                /// </summary>
                public class _Log
                {
                    private readonly string root;
                    internal _Log(string parentRoot) { this.root = string.Format("{0}Log.", parentRoot); }

                    public string Enabled
                    {
                        get { return this.root + "Enabled"; }
                    }
                }
            }
            
            public class _FTP
            {
                private readonly string root;
                /// <summary>
                /// Produces P + 'Network.FTP.' for its single Enabled name.
                /// </summary>
                internal _FTP(string parentRoot) { this.root = string.Format("{0}FTP.", parentRoot); }

                public string Enabled
                {
                    get { return this.root + "Enabled"; }
                }
            }
            
            public class _Interface
            {
                private readonly string root;
                internal _Interface(string parentRoot) { this.root = string.Format("{0}Interface.", parentRoot); }
                // indirect nest: [param].[subID]
                public _I I(int index)
                {
                    // Only non-negative indices are admitted. I(0) gives P +
                    // 'Network.Interface.I0.'.
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _I(this.root, index.ToString());
                }

                // indirect nest: [param].[subID|*]
                public _I I_All
                {
                    get
                    {
                        // '*' leaves out the letter, giving P + 'Network.Interface.*.'.
                        return new _I(this.root, "*");
                    }
                }

                /// <summary>
                /// The deepest branch of the tree. Each entry exposes two names and five
                /// sub-groups, all built from this entry's prefix, so a wildcard entry carries '*'
                /// into every nested name, such as P + 'Network.Interface.*.Link.MTU'.
                /// </summary>
                public class _I
                {
                    private readonly string root;
                    /// <summary>
                    /// Template '2' gives P + 'Network.Interface.I2.', and template '*' gives P +
                    /// 'Network.Interface.*.'.
                    /// </summary>
                    internal _I(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "I", template); }

                    public string SystemDevice
                    {
                        get { return this.root + "SystemDevice"; }
                    }
                    public string Type
                    {
                        get { return this.root + "Type"; }
                    }
                    // direct nest: [param].[subID]  =  Network.Interface.I.dot1x
                    public _dot1x dot1x
                    {
                        get
                        {
                            return new _dot1x(this.root);
                        }
                    }
                    // direct nest: [param].[subID]  =  Network.Interface.I.Link
                    public _Link Link
                    {
                        get
                        {
                            return new _Link(this.root);
                        }
                    }
                    // direct nest: [param].[subID]  =  Network.Interface.I.Active
                    public _Active Active
                    {
                        get
                        {
                            return new _Active(this.root);
                        }
                    }
                    // direct nest: [param].[subID]  =  Network.Interface.I.Manual
                    public _Manual Manual
                    {
                        get
                        {
                            return new _Manual(this.root);
                        }
                    }
                    // direct nest: [param].[subID]  =  Network.Interface.I.ZeroConf
                    public _ZeroConf ZeroConf
                    {
                        get
                        {
                            // Inside _I, this name resolves to the _ZeroConf nested in _I, so the
                            // prefix is P + 'Network.Interface.In.ZeroConf.'.
                            return new _ZeroConf(this.root);
                        }
                    }
                    
                    public class _dot1x
                    {
                        private readonly string root;
                        /// <summary>
                        /// Adds 'dot1x.' to the interface prefix, for example P +
                        /// 'Network.Interface.I0.dot1x.'.
                        /// </summary>
                        internal _dot1x(string parentRoot) { this.root = string.Format("{0}dot1x.", parentRoot); }

                        public string EAPOLVersion
                        {
                            get { return this.root + "EAPOLVersion"; }
                        }
                        public string Enabled
                        {
                            get { return this.root + "Enabled"; }
                        }
                        public string Status
                        {
                            get { return this.root + "Status"; }
                        }
                        // direct nest: [param].[subID]  =  Network.Interface.I.dot1x.EAPTLS
                        public _EAPTLS EAPTLS
                        {
                            get
                            {
                                return new _EAPTLS(this.root);
                            }
                        }
                        
                        public class _EAPTLS
                        {
                            private readonly string root;
                            /// <summary>
                            /// Sits five segments below the network root. I(0) gives P +
                            /// 'Network.Interface.I0.dot1x.EAPTLS.'.
                            /// </summary>
                            internal _EAPTLS(string parentRoot) { this.root = string.Format("{0}EAPTLS.", parentRoot); }

                            public string Identity
                            {
                                get { return this.root + "Identity"; }
                            }
                            public string PrivateKeyPassword
                            {
                                // Only the name is built. The class never holds the value.
                                get { return this.root + "PrivateKeyPassword"; }
                            }
                        }
                    }
                    
                    /// <summary>
                    /// Some names here, such as Autoneg, BootProto and Media, also exist at the
                    /// network level. Only the prefix separates them: P + 'Network.Autoneg' versus
                    /// P + 'Network.Interface.I0.Link.Autoneg'.
                    /// </summary>
                    public class _Link
                    {
                        private readonly string root;
                        internal _Link(string parentRoot) { this.root = string.Format("{0}Link.", parentRoot); }

                        public string AcceptRA
                        {
                            get { return this.root + "AcceptRA"; }
                        }
                        public string Autoneg
                        {
                            get { return this.root + "Autoneg"; }
                        }
                        public string BootProto
                        {
                            get { return this.root + "BootProto"; }
                        }
                        public string DHCPv6
                        {
                            get { return this.root + "DHCPv6"; }
                        }
                        public string IPv4Enabled
                        {
                            get { return this.root + "IPv4Enabled"; }
                        }
                        public string IPv6Enabled
                        {
                            get { return this.root + "IPv6Enabled"; }
                        }
                        public string MTU
                        {
                            get { return this.root + "MTU"; }
                        }
                        public string Media
                        {
                            get { return this.root + "Media"; }
                        }
                    }
                    
                    /// <summary>
                    /// The underscore keeps the class name apart from its member Active, since C#
                    /// forbids a member with the same name as its enclosing type. The produced name
                    /// repeats the segment, as in P + 'Network.Interface.I0.Active.Active'.
                    /// </summary>
                    public class _Active
                    {
                        private readonly string root;
                        internal _Active(string parentRoot) { this.root = string.Format("{0}Active.", parentRoot); }

                        public string Active
                        {
                            get { return this.root + "Active"; }
                        }
                        public string Broadcast
                        {
                            get { return this.root + "Broadcast"; }
                        }
                        public string IPAddress
                        {
                            get { return this.root + "IPAddress"; }
                        }
                        public string IPv6Addresses
                        {
                            get { return this.root + "IPv6Addresses"; }
                        }
                        public string MACAddress
                        {
                            get { return this.root + "MACAddress"; }
                        }
                        public string SubnetMask
                        {
                            get { return this.root + "SubnetMask"; }
                        }
                    }
                    
                    public class _Manual
                    {
                        private readonly string root;
                        /// <summary>
                        /// Yields for example P + 'Network.Interface.I0.Manual.'. IPAddress here
                        /// and Active.IPAddress differ only in that segment.
                        /// </summary>
                        internal _Manual(string parentRoot) { this.root = string.Format("{0}Manual.", parentRoot); }

                        public string Broadcast
                        {
                            get { return this.root + "Broadcast"; }
                        }
                        public string DefaultRouter
                        {
                            get { return this.root + "DefaultRouter"; }
                        }
                        public string IPAddress
                        {
                            get { return this.root + "IPAddress"; }
                        }
                        public string IPv6Address
                        {
                            get { return this.root + "IPv6Address"; }
                        }
                        public string IPv6DefaultRouter
                        {
                            get { return this.root + "IPv6DefaultRouter"; }
                        }
                        public string SubnetMask
                        {
                            get { return this.root + "SubnetMask"; }
                        }
                    }
                    
                    public class _ZeroConf
                    {
                        private readonly string root;
                        /// <summary>
                        /// Yields for example P + 'Network.Interface.I0.ZeroConf.' for the three
                        /// names below.
                        /// </summary>
                        internal _ZeroConf(string parentRoot) { this.root = string.Format("{0}ZeroConf.", parentRoot); }

                        public string Enabled
                        {
                            get { return this.root + "Enabled"; }
                        }
                        public string IPAddress
                        {
                            get { return this.root + "IPAddress"; }
                        }
                        public string SubnetMask
                        {
                            get { return this.root + "SubnetMask"; }
                        }
                    }
                }
            }
            
            /// <summary>
            /// Holds network-wide IPv6 names under P + 'Network.IPv6.'. These are separate from the
            /// per-port names under eth(n).IPv6 and the per-interface names under
            /// Interface.I(n).Link.
            /// </summary>
            public class _IPv6
            {
                private readonly string root;
                internal _IPv6(string parentRoot) { this.root = string.Format("{0}IPv6.", parentRoot); }

                public string AcceptRA
                {
                    get { return this.root + "AcceptRA"; }
                }
                public string DHCPv6
                {
                    get { return this.root + "DHCPv6"; }
                }
                public string DefaultRouter
                {
                    get { return this.root + "DefaultRouter"; }
                }
                public string Enabled
                {
                    get { return this.root + "Enabled"; }
                }
                public string IPAddress
                {
                    get { return this.root + "IPAddress"; }
                }
            }
            
            public partial class _QoS
            {
                private readonly string root;
                /// <summary>
                /// Stores P + 'Network.QoS.' as the prefix for this group's names, with the same
                /// trailing-dot rule as the other builders.
                /// </summary>
                internal _QoS(string parentRoot) { this.root = string.Format("{0}QoS.", parentRoot); }

            }
        }
    }
}
