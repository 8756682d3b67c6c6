/*
 * Produces dotted parameter names for light-control entries. A _LightControl appends
 * 'LightControl.' to its parent root. L(index) or L_All then builds an _L that adds either 'L'
 * plus the index or a bare '*', and each _L getter appends a setting name. With parent root P,
 * L(1).PulseTime gives P + 'LightControl.L1.PulseTime' and L_All.Name gives P +
 * 'LightControl.*.Name'. The objects hold only a read-only prefix and are rebuilt on each call.
 */
namespace IxtaLin
{
    using System;
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public class _LightControl
        {
            private readonly string root;
            internal _LightControl(string parentRoot) { this.root = string.Format("{0}LightControl.", parentRoot); }
            // indirect nest: [param].[subID]
            public _L L(int index)
            {
                // Zero and above satisfy the condition. No upper limit is checked, so any
                // non-negative int becomes a segment.
                Parameter.Requires(index >= 0, "index must be greater than or zero");
                return new _L(this.root, index.ToString());
            }

            // indirect nest: [param].[subID|*]
            public _L L_All
            {
                get
                {
                    return new _L(this.root, "*");
                }
            }

            public class _L
            {
                private readonly string root;
                /// <summary>
                /// The letter 'L' is placed only when the template is not '*'. The trailing dot
                /// lets each getter append its setting name directly.
                /// </summary>
                internal _L(string parentRoot, string template) { this.root = string.Format("{0}{1}{2}.", parentRoot, template.Equals("*") ? string.Empty : "L", template); }

                public string Activate
                {
                    get { return this.root + "Activate"; }
                }
                public string Button
                {
                    get { return this.root + "Button"; }
                }
                public string Driver
                {
                    get { return this.root + "Driver"; }
                }
                public string DriverType
                {
                    get { return this.root + "DriverType"; }
                }
                public string Inactivate
                {
                    get { return this.root + "Inactivate"; }
                }
                public string Name
                {
                    get { return this.root + "Name"; }
                }
                public string PulseTime
                {
                    get { return this.root + "PulseTime"; }
                }
                public string SourceType
                {
                    get { return this.root + "SourceType"; }
                }
            }
        }
    }
}
