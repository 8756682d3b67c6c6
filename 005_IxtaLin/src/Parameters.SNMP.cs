/*
 * Builds SNMP parameter names under parentRoot + "SNMP.". There are three kinds: fixed leaves, an
 * indexed V stem, and two child builders, Trap and NTCIP. Trap adds numbered T entries, and each
 * entry has its own Address and Community leaves. Each entry also has four sub-builders, each
 * ending in an Enabled leaf. Every builder keeps just its dotted prefix and passes it to the next
 * level when created. So with a parent root of "A.", Trap.T(1).ColdStart.Enabled resolves to
 * "A.SNMP.Trap.T1.ColdStart.Enabled".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _SNMP
        {
            private readonly string root;
            internal _SNMP(string parentRoot)
            {
                this.root = string.Format("{0}SNMP.", parentRoot);
            }
            public string DSCP => this.root + "DSCP";
            public string Enabled => this.root + "Enabled";
            public string EngineBoots => this.root + "EngineBoots";
            public string InitialUserPasswd => this.root + "InitialUserPasswd";
            public string InitialUserPasswdSet => this.root + "InitialUserPasswdSet";
            public string TransportProtocol => this.root + "TransportProtocol";
            /// <summary>
            /// Appends the index with no separator, so V(3) gives root + "V3", which is the same
            /// string as the V3 property. The non-negative check goes to Parameter.Requires first.
            /// </summary>
            public string V(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return this.root + string.Format("V{0}", index.ToString());
            }
            /// <summary>
            /// Yields the SNMP prefix followed directly by "*", for example "A.SNMP.*".
            /// </summary>
            public string V_All => this.root + "*";
            public string V1ReadCommunity => this.root + "V1ReadCommunity";
            public string V1WriteCommunity => this.root + "V1WriteCommunity";
            public string V2c => this.root + "V2c";
            public string V3 => this.root + "V3";
            /// <summary>
            /// Each access constructs a fresh _Trap from the current prefix. Nothing is cached, and
            /// only strings are involved.
            /// </summary>
            public _Trap Trap => new _Trap(this.root);
            public _NTCIP NTCIP => new _NTCIP(this.root);

            public class _Trap
            {
                private readonly string root;
                internal _Trap(string parentRoot)
                {
                    this.root = string.Format("{0}Trap.", parentRoot);
                }
                public string Enabled => this.root + "Enabled";
                /// <summary>
                /// Converts the index to text for _T. T_All passes "*" so the entry segment becomes
                /// a bare wildcard.
                /// </summary>
                public _T T(int index)
                {
                    Parameter.Requires(index >= 0, "index must be greater than or zero");
                    return new _T(this.root, index.ToString());
                }
                public _T T_All => new _T(this.root, "*");

                public class _T
                {
                    private readonly string root;
                    internal _T(string parentRoot, string template)
                    {
                        // T(2) gives the prefix "A.SNMP.Trap.T2.". T_All gives "A.SNMP.Trap.*.",
                        // so T_All.Address is "A.SNMP.Trap.*.Address".
                        var infix = template.Equals("*") ? string.Empty : "T";
                        this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                    }
                    public string Address => this.root + "Address";
                    public string Community => this.root + "Community";
                    /// <summary>
                    /// Each of these four sub-builders adds its own segment after the entry prefix
                    /// and exposes only an Enabled leaf.
                    /// </summary>
                    public _AuthFail AuthFail => new _AuthFail(this.root);
                    public _ColdStart ColdStart => new _ColdStart(this.root);
                    public _LinkUp LinkUp => new _LinkUp(this.root);
                    public _WarmStart WarmStart => new _WarmStart(this.root);

                    /// <summary>
                    /// Within an entry, AuthFail.Enabled resolves to something like
                    /// "A.SNMP.Trap.T0.AuthFail.Enabled".
                    /// </summary>
                    public class _AuthFail
                    {
                        private readonly string root;
                        internal _AuthFail(string parentRoot)
                        {
                            this.root = string.Format("{0}AuthFail.", parentRoot);
                        }
                        public string Enabled => this.root + "Enabled";
                    }
                    public class _ColdStart
                    {
                        private readonly string root;
                        internal _ColdStart(string parentRoot)
                        {
                            this.root = string.Format("{0}ColdStart.", parentRoot);
                        }
                        public string Enabled => this.root + "Enabled";
                    }
                    public class _LinkUp
                    {
                        private readonly string root;
                        internal _LinkUp(string parentRoot)
                        {
                            this.root = string.Format("{0}LinkUp.", parentRoot);
                        }
                        public string Enabled => this.root + "Enabled";
                    }
                    public class _WarmStart
                    {
                        private readonly string root;
                        internal _WarmStart(string parentRoot)
                        {
                            this.root = string.Format("{0}WarmStart.", parentRoot);
                        }
                        public string Enabled => this.root + "Enabled";
                    }
                }
            }
            /// <summary>
            /// Sits directly under the SNMP prefix, not under Trap, and gives
            /// "A.SNMP.NTCIP.Enabled".
            /// </summary>
            public class _NTCIP
            {
                private readonly string root;
                internal _NTCIP(string parentRoot)
                {
                    this.root = string.Format("{0}NTCIP.", parentRoot);
                }
                public string Enabled => this.root + "Enabled";
            }
        }
    }
}
