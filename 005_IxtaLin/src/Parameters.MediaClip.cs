/*
 * Produces dotted parameter names for media clips. Two group-wide settings hang directly off the
 * 'MediaClip.' prefix. M(index) and M_All build per-clip prefixes, using 'M' plus the index or a
 * bare '*'. With parent root P, MaxGroups is P + 'MediaClip.MaxGroups', M(0).Location is P +
 * 'MediaClip.M0.Location' and M_All.Type is P + 'MediaClip.*.Type'.
 */
namespace IxtaLin
{
    using System;
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public class _MediaClip
        {
            private readonly string root;
            internal _MediaClip(string parentRoot) { this.root = string.Format("{0}MediaClip.", parentRoot); }
            public string MaxGroups
            {
                get { return this.root + "MaxGroups"; }
            }
            public string MaxUploadSize
            {
                get { return this.root + "MaxUploadSize"; }
            }
            // indirect nest: [param].[subID]
            public _M M(int index)
            {
                // Zero and above satisfy the condition. Nothing here compares the index with any
                // count, including the MaxGroups setting.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _M(this.root, index.ToString());
            }

            // indirect nest: [param].[subID|*]
            public _M M_All
            {
                get
                {
                    return new _M(this.root, "*");
                }
            }

            public class _M
            {
                private readonly string root;
                /// <summary>
                /// '*' replaces the letter and number together, so the segment is '*' rather than
                /// 'M*'.
                /// </summary>
                internal _M(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "M", template); }

                public string Location
                {
                    get { return this.root + "Location"; }
                }
                public string Name
                {
                    get { return this.root + "Name"; }
                }
                public string Type
                {
                    get { return this.root + "Type"; }
                }
            }
        }
    }
}
