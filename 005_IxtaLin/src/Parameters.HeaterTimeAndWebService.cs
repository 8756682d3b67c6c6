namespace IxtaLin
{
    public static partial class Parameters
    {
        public partial class _TemperatureControl
        {
            public partial class _Fan
            {
                public partial class _F
                {
                    /// <summary>Whether an end-user can adjust the fan</summary>
                    /// <remarks>
                    /// May not be supported on some models
                    /// Readable on: Everyone
                    /// Writable on: Admin
                    /// Shortname: user-control
                    /// </remarks>
                    public string UserControlSupport { get { return root + "UserControlSupport"; } }
                }
            }

            /// <summary>
            /// Builds names under "&lt;parent&gt;Heater."; each heater node below it is built from
            /// this root.
            /// </summary>
            public class _Heater
            {
                private readonly string root;
                /// <summary>
                /// The trailing dot lets child names be appended directly, e.g.
                /// "X.TemperatureControl." becomes "X.TemperatureControl.Heater.".
                /// </summary>
                internal _Heater(string parentRoot) { root = $"{parentRoot}Heater."; }

                /// <summary>
                /// Index of heater (from 0 to number_of_heaters-1)
                /// </summary>
                /// <param name="index"></param>
                /// <returns></returns>
                public Parameters._TemperatureControl._Heater._H H(int index)
                {
                    // Negative indexes are rejected here; there is no upper bound check against
                    // the number of heaters.
                    Telvonex.Core.Contracts.Parameter.Requires(index >= 0, "index must be greater than or zero");
                    // The index is formatted with the current culture's ToString, which gives
                    // plain digits for non-negative ints.
                    return new Parameters._TemperatureControl._Heater._H(root, index.ToString());
                }

                /// <summary>
                /// Index based parameters for all heaters
                /// </summary>
                public Parameters._TemperatureControl._Heater._H H_All { get { return new Parameters._TemperatureControl._Heater._H(root, "*"); } }

                /// <summary>
                /// Parameter names for one heater, or for all heaters when built with the "*"
                /// template.
                /// </summary>
                public class _H
                {
                    private readonly string root;
                    internal _H(string parentRoot, string template)
                    {
                        // The wildcard is used bare, so all heaters become "Heater.*." and heater
                        // 2 becomes "Heater.H2.".
                        string s = template.Equals("*") ? string.Empty : "H";
                        // Example: root "Root.TemperatureControl.Heater." with index 1 gives
                        // "Root.TemperatureControl.Heater.H1.".
                        root = $"{parentRoot}{s}{template}.";
                    }

                    /// <summary>Set heater level based on temperature delta</summary>
                    /// <remarks>
                    /// off: Heater off
                    /// max: Maximum heater level
                    /// Can be any value from this interval:[off, max]
                    /// Readable on: Admin
                    /// Writable on: Admin
                    /// Shortname: cp-temp-delta
                    /// </remarks>
                    public string ControlPolicyDelta { get { return root + "ControlPolicyDelta"; } }

                    /// <summary>Set heater level based on humidity</summary>
                    /// <remarks>
                    /// off: Heater off
                    /// max: Maximum heater level
                    /// Can be any value from this interval:[off, max]
                    /// Readable on: Admin
                    /// Writable on: Admin
                    /// Shortname: cp-humid-limit
                    /// </remarks>
                    public string ControlPolicyHumidityLimit { get { return root + "ControlPolicyHumidityLimit"; } }

                    /// <summary>Maximum allowed heater level based on temperature</summary>
                    /// <remarks>
                    /// off: Heater off
                    /// max: Maximum heater level
                    /// Can be any value from this interval:[off, max]
                    /// Readable on: Admin
                    /// Writable on: Admin
                    /// Shortname: cp-hlim
                    /// </remarks>
                    public string ControlPolicyLimit { get { return root + "ControlPolicyLimit"; } }

                    /// <summary>Duration of manual heater control in seconds</summary>
                    /// <remarks>
                    /// Can be any value from this interval:[1, 60]
                    /// Unit: s
                    /// Readable on: Admin
                    /// Writable on: Operator,Admin
                    /// Shortname: manual-control-duration
                    /// </remarks>
                    public string ManualControlDuration { get { return root + "ManualControlDuration"; } }

                    /// <summary>Whether end-user can adjust heater manually</summary>
                    /// <remarks>
                    /// Readable on: Everyone
                    /// Shortname: user-control
                    /// </remarks>
                    public string UserControlSupport { get { return root + "UserControlSupport"; } }
                }
            }
        }

        /// <summary>
        /// Builds names under "&lt;parent&gt;Time."; nested groups extend this root.
        /// </summary>
        public class _Time
        {
            private readonly string root;
            /// <summary>
            /// With parent "Root." this gives "Root.Time.", so POSIXTimeZone becomes
            /// "Root.Time.POSIXTimeZone".
            /// </summary>
            internal _Time(string parentRoot) { root = $"{parentRoot}Time."; }

            /// <summary>Enable/disable NTP provided by DHCP</summary>
            /// <remarks>
            /// true: enable NTP from DHCP
            /// false: disable NTP from DHCP
            /// Readable on: Admin, Operator, Viewer
            /// Writable on: Admin
            /// </remarks>
            public string ObtainFromDHCP { get { return root + "ObtainFromDHCP"; } }

            /// <summary>POSIX style time zone</summary>
            /// <remarks>
            /// Format:CST-1CDT,M3.5.0,M10.5.0/2
            /// Readable on: Admin, Operator, Viewer
            /// Writable on: Admin
            /// </remarks>
            public string POSIXTimeZone { get { return root + "POSIXTimeZone"; } }

            /// <summary>Current server/DHCP date</summary>
            /// <remarks>
            /// Format: YYYY-MM-DD
            /// Readable on: Admin, Operator, Viewer
            /// </remarks>
            public string ServerDate { get { return root + "ServerDate"; } }

            /// <summary>Current server/DHCP time</summary>
            /// <remarks>
            /// Format: HH:MM:SS or HH:MM
            /// Readable on: Admin, Operator, Viewer
            /// </remarks>
            public string ServerTime { get { return root + "ServerTime"; } }

            /// <summary>Indicates the current source used to update and sync time</summary>
            /// <remarks>
            /// dhcp: DHCP-server supplies NTP server
            /// ntp: Time is updated by the configured NTP server
            /// manual: Time is set manually
            /// Readable on: Admin, Operator, Viewer
            /// </remarks>
            public string SyncSource { get { return root + "SyncSource"; } }

            /// <summary>
            /// A new builder is returned on every access; it holds only the root string.
            /// </summary>
            public _DST DST { get { return new _DST(root); } }

            /// <summary>
            /// Example: parent "Root." gives NTP.Server as "Root.Time.NTP.Server".
            /// </summary>
            public _NTP NTP { get { return new _NTP(root); } }

            /// <summary>
            /// Names under "&lt;Time root&gt;DST.".
            /// </summary>
            public class _DST
            {
                private readonly string root;
                /// <summary>
                /// Example: "Root.Time." becomes "Root.Time.DST.", so Enabled is
                /// "Root.Time.DST.Enabled".
                /// </summary>
                internal _DST(string parentRoot) { root = $"{parentRoot}DST."; }

                /// <summary>Indicates the current daylight saving time</summary>
                /// <remarks>
                /// Custom time zone
                /// true: DST is active
                /// false: DST is inactive or POSIXTimeZone not defined
                /// Readable on: Admin, Operator, Viewer
                /// </remarks>
                public string Enabled { get { return root + "Enabled"; } }
            }

            /// <summary>
            /// Names under "&lt;Time root&gt;NTP.".
            /// </summary>
            public class _NTP
            {
                private readonly string root;
                /// <summary>
                /// Example: "Root.Time." becomes "Root.Time.NTP.".
                /// </summary>
                internal _NTP(string parentRoot) { root = $"{parentRoot}NTP."; }

                /// <summary>Manually configured static DNS or IP address server</summary>
                /// <remarks>
                /// Single server address
                /// A valid DNS name or IPv4/IPv6 address
                /// Format:192.168.1.5 or 2001:db8::1234 or ntp.server.com
                /// Readable on: Admin, Operator, Viewer
                /// Writable on: Admin
                /// </remarks>
                public string Server { get { return root + "Server"; } }

                /// <summary>DHCP supplied NTP server</summary>
                /// <remarks>
                /// A valid DNS name or IPv4/IPv6 address
                /// Format:192.168.1.5 or 2001:db8::1234 or ntp.server.com
                /// Readable on: Admin, Operator, Viewer
                /// Writable on: Admin
                /// </remarks>
                public string VolatileServer { get { return root + "VolatileServer"; } }
            }
        }

        /// <summary>
        /// Builds names under "&lt;parent&gt;WebService."; the nested groups extend this root.
        /// </summary>
        public class _WebService
        {
            private readonly string root;
            /// <summary>
            /// The trailing dot lets child group and parameter names be appended directly.
            /// </summary>
            internal _WebService(string parentRoot) { root = $"{parentRoot}WebService."; }

            /// <summary>
            /// A new builder is returned on every access; it holds only the root string.
            /// </summary>
            public _DiscoveryMode DiscoveryMode { get { return new _DiscoveryMode(root); } }

            /// <summary>
            /// Example: parent "Root." gives WaitForNTP as
            /// "Root.WebService.UsernameToken.WaitForNTP".
            /// </summary>
            public _UsernameToken UsernameToken { get { return new _UsernameToken(root); } }

            /// <summary>
            /// Names under "&lt;WebService root&gt;DiscoveryMode.".
            /// </summary>
            public class _DiscoveryMode
            {
                private readonly string root;
                /// <summary>
                /// Example: "Root.WebService." becomes "Root.WebService.DiscoveryMode.".
                /// </summary>
                internal _DiscoveryMode(string parentRoot) { root = $"{parentRoot}DiscoveryMode."; }

                /// <summary>Enable/disable server discovery</summary>
                /// <remarks>
                /// &apos;on&apos; - allow server discovery
                /// &apos;off&apos; - disable discovery mode
                /// Writable on: Admin
                /// </remarks>
                public string Discoverable { get { return root + "Discoverable"; } }
            }

            /// <summary>
            /// Names under "&lt;WebService root&gt;UsernameToken.".
            /// </summary>
            public class _UsernameToken
            {
                private readonly string root;
                /// <summary>
                /// Example: "Root.WebService." becomes "Root.WebService.UsernameToken.".
                /// </summary>
                internal _UsernameToken(string parentRoot) { root = $"{parentRoot}UsernameToken."; }

                /// <summary>Enables and disables replay attack protection for Onvif</summary>
                /// <remarks>
                /// &apos;1&apos; - Replay attack protection enabled
                /// &apos;0&apos; - Replay attack protection disabled
                /// Readable on: Admin
                /// Writable on: Admin
                /// </remarks>
                public string ReplayAttackProtection { get { return root + "ReplayAttackProtection"; } }

                /// <summary>Enable/disable NTP dependency</summary>
                /// <remarks>
                /// &apos;true&apos; - Wait for NTP
                /// &apos;false&apos; - Ignore NTP
                /// Writable on: Admin
                /// </remarks>
                public string WaitForNTP { get { return root + "WaitForNTP"; } }
            }
        }
    }
}
