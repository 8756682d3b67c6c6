namespace IxtaLin
{
    using Telvonex.Core.Contracts;

    public static partial class Parameters
    {
        /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
        public class _NetworkShare
        {
            /// <summary>
            /// This is the dotted prefix for network share settings and always ends in
            /// "NetworkShare.".
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before the group name.
            /// </summary>
            internal _NetworkShare(string parentRoot)
            {
                // For example, "Properties." gives "Properties.NetworkShare.".
                this.root = string.Format("{0}NetworkShare.", parentRoot);
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public _N N(int index)
            {
                // Negative indexes are rejected before any share path is built.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                // The index becomes the "N" group number, so index 0 gives
                // "Properties.NetworkShare.N0.".
                return new _N(root, index.ToString());
            }

            /// <summary> Access to all __N</summary>
            public _N N_All
            {
                // This is the wildcard form over all shares, rooted at
                // "Properties.NetworkShare.*.".
                get { return new _N(root, "*"); }
            }

            /// <summary> Container of several paths, not all accessible with readonly permission.</summary>
            public class _N
            {
                /// <summary>
                /// This holds the prefix of one numbered share, or of the wildcard over all of
                /// them, and always ends with a dot.
                /// </summary>
                private readonly string root;

                /// <summary>
                /// The template is a decimal index or exactly "*"; any other value is treated as an
                /// index.
                /// </summary>
                internal _N(string parentRoot, string template)
                {
                    // The "N" keyword is dropped only for "*", which avoids the shape "N*".
                    var keyword = template.Equals("*") ? string.Empty : "N";
                    // For example, "Properties.NetworkShare." with "2" gives
                    // "Properties.NetworkShare.N2.", and Address then yields
                    // "Properties.NetworkShare.N2.Address".
                    this.root = string.Format("{0}{1}{2}.", parentRoot, keyword, template);
                }

                /// <summary> Network share's address</summary>
                public string Address { get { return this.root + "Address"; } }
                /// <summary> Network share's descriptive name</summary>
                public string Name { get { return this.root + "Name"; } }
                /// <summary> Network share password</summary>
                public string Password { get { return this.root + "Password"; } }
                /// <summary> Network share custom port. This parameter is only applicable to CIFS network shares.</summary>
                public string Port { get { return this.root + "Port"; } }
                /// <summary> Network share's remote name</summary>
                public string Share { get { return this.root + "Share"; } }
                /// <summary> Unique id assigned by the firmware</summary>
                public string ShareId { get { return this.root + "ShareId"; } }
                /// <summary> Network share username</summary>
                public string Username { get { return this.root + "Username"; } }
            }
        }
    }
}
