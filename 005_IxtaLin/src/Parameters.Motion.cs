/*
 * Produces dotted parameter names for motion windows. _Motion appends 'Motion.' to its parent
 * root. M(index) or M_All then builds an _M whose prefix adds 'M' plus the index, or a bare '*'.
 * Each _M getter appends one window setting. With parent root P, M(3).Sensitivity gives P +
 * 'Motion.M3.Sensitivity' and M_All.WindowType gives P + 'Motion.*.WindowType'. Each object keeps
 * only a read-only prefix and is rebuilt per call.
 */
namespace IxtaLin
{
    using System;
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public class _Motion
        {
            private readonly string root;
            internal _Motion(string parentRoot) { this.root = string.Format("{0}Motion.", parentRoot); }
            // indirect nest: [param].[subID]
            public _M M(int index)
            {
                // The condition admits 0 upward. There is no maximum here.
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

            /// <summary>
            /// This _M is nested in _Motion and is a different type from the _M inside _MediaClip.
            /// Code outside these classes has to qualify it as _Motion._M.
            /// </summary>
            public class _M
            {
                private readonly string root;
                /// <summary>
                /// Uses the same format as the other indexed groups: parent root, then 'M' unless
                /// the template is '*', then the template, then a dot.
                /// </summary>
                internal _M(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "M", template); }

                public string Bottom
                {
                    get { return this.root + "Bottom"; }
                }
                public string History
                {
                    get { return this.root + "History"; }
                }
                public string ImageSource
                {
                    get { return this.root + "ImageSource"; }
                }
                public string Left
                {
                    get { return this.root + "Left"; }
                }
                public string Name
                {
                    get { return this.root + "Name"; }
                }
                public string ObjectSize
                {
                    get { return this.root + "ObjectSize"; }
                }
                public string Right
                {
                    get { return this.root + "Right"; }
                }
                public string Sensitivity
                {
                    get { return this.root + "Sensitivity"; }
                }
                public string Top
                {
                    get { return this.root + "Top"; }
                }
                public string WindowType
                {
                    get { return this.root + "WindowType"; }
                }
            }
        }
    }
}
