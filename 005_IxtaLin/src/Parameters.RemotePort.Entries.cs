/*
 * Builds full parameter names for numbered entries under the _RemotePort root. R(index) or R_All
 * returns an _R that adds one entry segment to that root, and each _R property appends a leaf. For
 * a root of "A.", R(2).Host gives "A.R2.Host" and R_All.Host gives "A.*.Host".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public partial class _RemotePort
        {
            public _R R(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _R(this.root, index.ToString());
            }
            public _R R_All => new _R(this.root, "*");

            public class _R
            {
                private readonly string root;
                internal _R(string parentRoot, string template)
                {
                    // Only "*" drops the R infix, so the wildcard segment stays a bare "*." while
                    // index 0 becomes "R0.".
                    var infix = template.Equals("*") ? string.Empty : "R";
                    this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                }
                public string AuthenticationKey => this.root + "AuthenticationKey";
                public string AutoConf => this.root + "AutoConf";
                public string Host => this.root + "Host";
                public string Port => this.root + "Port";
            }
        }
    }
}
