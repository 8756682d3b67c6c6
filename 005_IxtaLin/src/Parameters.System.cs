/*
 * Builds system parameter names under parentRoot + "System.". Most settings are fixed leaves
 * directly under that prefix. Four properties return child builders, and each adds one segment
 * before its own leaves. For a parent root of "A.", BoaPort is "A.System.BoaPort" and
 * HTTP2.AllowH2c is "A.System.HTTP2.AllowH2c". None of these classes takes an index, so there is
 * no wildcard form. Every builder keeps only its prefix string.
 */
namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _System
        {
            private readonly string root;
            internal _System(string parentRoot)
            {
                this.root = string.Format("{0}System.", parentRoot);
            }
            public string AccessLog => this.root + "AccessLog";
            public string AlternateBoaPort => this.root + "AlternateBoaPort";
            public string BoaDSCP => this.root + "BoaDSCP";
            public string BoaKeepAliveTimeout => this.root + "BoaKeepAliveTimeout";
            public string BoaPort => this.root + "BoaPort";
            public string BoaProtViewer => this.root + "BoaProtViewer";
            public string CameraOrientationSet => this.root + "CameraOrientationSet";
            public string CaptureFrequencySet => this.root + "CaptureFrequencySet";
            public string CaptureModeSet => this.root + "CaptureModeSet";
            public string EditCgi => this.root + "EditCgi";
            public string HTTPAuthRTSPOverHTTP => this.root + "HTTPAuthRTSPOverHTTP";
            public string HTTPServerTokens => this.root + "HTTPServerTokens";
            public string HTTPWatchDog => this.root + "HTTPWatchDog";
            public string PTZActiveDriverSet => this.root + "PTZActiveDriverSet";
            public string RootPwdSet => this.root + "RootPwdSet";
            public string SkipDigestUriValidation => this.root + "SkipDigestUriValidation";
            public string WebInterfaceDisabled => this.root + "WebInterfaceDisabled";
            /// <summary>
            /// Each of these four properties constructs a new child from the current prefix on
            /// every read.
            /// </summary>
            public _BoaGroupPolicy BoaGroupPolicy => new _BoaGroupPolicy(this.root);
            public _EmbeddedDevelopment EmbeddedDevelopment => new _EmbeddedDevelopment(this.root);
            public _PreventDoSAttack PreventDoSAttack => new _PreventDoSAttack(this.root);
            public _HTTP2 HTTP2 => new _HTTP2(this.root);

            /// <summary>
            /// Adds the segment "BoaGroupPolicy." and exposes one leaf per role name, written in
            /// lowercase.
            /// </summary>
            public class _BoaGroupPolicy
            {
                private readonly string root;
                internal _BoaGroupPolicy(string parentRoot)
                {
                    this.root = string.Format("{0}BoaGroupPolicy.", parentRoot);
                }
                /// <summary>
                /// Leaf names here are lowercase and must match exactly, for example
                /// "A.System.BoaGroupPolicy.admin".
                /// </summary>
                public string admin => this.root + "admin";
                /// <summary>
                /// The @ prefix lets the C# keyword operator be used as an identifier. The produced
                /// leaf is plain "operator".
                /// </summary>
                public string @operator => this.root + "operator";
                public string viewer => this.root + "viewer";
            }
            public class _EmbeddedDevelopment
            {
                private readonly string root;
                internal _EmbeddedDevelopment(string parentRoot)
                {
                    this.root = string.Format("{0}EmbeddedDevelopment.", parentRoot);
                }
                public string VaconfigFilter => this.root + "VaconfigFilter";
            }
            /// <summary>
            /// Groups six leaves under "PreventDoSAttack.", for example
            /// "A.System.PreventDoSAttack.DoSPageCount".
            /// </summary>
            public class _PreventDoSAttack
            {
                private readonly string root;
                internal _PreventDoSAttack(string parentRoot)
                {
                    this.root = string.Format("{0}PreventDoSAttack.", parentRoot);
                }
                public string ActivatePasswordThrottling => this.root + "ActivatePasswordThrottling";
                public string DoSBlockingPeriod => this.root + "DoSBlockingPeriod";
                public string DoSPageCount => this.root + "DoSPageCount";
                public string DoSPageInterval => this.root + "DoSPageInterval";
                public string DoSSiteCount => this.root + "DoSSiteCount";
                public string DoSSiteInterval => this.root + "DoSSiteInterval";
            }
            /// <summary>
            /// The segment is "HTTP2.", and it holds the two allow flags as separate leaves.
            /// </summary>
            public class _HTTP2
            {
                private readonly string root;
                internal _HTTP2(string parentRoot)
                {
                    this.root = string.Format("{0}HTTP2.", parentRoot);
                }
                public string AllowH2 => this.root + "AllowH2";
                public string AllowH2c => this.root + "AllowH2c";
            }
        }
    }
}
