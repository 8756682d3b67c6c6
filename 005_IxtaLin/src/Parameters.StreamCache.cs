/*
 * Builds stream-cache parameter names under parentRoot + "StreamCache.". MaxGroups and Size are
 * group-wide leaves. S(index) and S_All give entry builders whose Enabled, Options and
 * RequestedLengthTime leaves follow an entry segment.
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _StreamCache
        {
            private readonly string root;
            internal _StreamCache(string parentRoot)
            {
                this.root = string.Format("{0}StreamCache.", parentRoot);
            }
            public string MaxGroups => this.root + "MaxGroups";
            public string Size => this.root + "Size";
            public _S S(int index)
            {
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _S(this.root, index.ToString());
            }
            public _S S_All => new _S(this.root, "*");

            public class _S
            {
                private readonly string root;
                internal _S(string parentRoot, string template)
                {
                    // S(1).Options gives "A.StreamCache.S1.Options", and S_All.Options gives
                    // "A.StreamCache.*.Options".
                    var infix = template.Equals("*") ? string.Empty : "S";
                    this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                }
                public string Enabled => this.root + "Enabled";
                public string Options => this.root + "Options";
                public string RequestedLengthTime => this.root + "RequestedLengthTime";
            }
        }
    }
}
