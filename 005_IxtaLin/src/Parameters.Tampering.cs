/*
 * Builds tampering parameter names under parentRoot + "Tampering.". The outer class has no leaves
 * of its own. All settings are reached through T(index) or T_All, which add an entry segment. With
 * a parent root of "A.", T(0).Sensitivity is "A.Tampering.T0.Sensitivity" and T_All.Sensitivity is
 * "A.Tampering.*.Sensitivity".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _Tampering
        {
            private readonly string root;
            internal _Tampering(string parentRoot)
            {
                this.root = string.Format("{0}Tampering.", parentRoot);
            }
            /// <summary>
            /// Parameter.Requires receives index &gt;= 0 before the index becomes the text passed
            /// to _T.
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
                    // Only the exact "*" omits the T infix, so the segment is either "T" + index
                    // or "*".
                    var infix = template.Equals("*") ? string.Empty : "T";
                    this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                }
                public string DarkDetectionEnabled => this.root + "DarkDetectionEnabled";
                public string DarkThreshold => this.root + "DarkThreshold";
                public string MinDuration => this.root + "MinDuration";
                public string Sensitivity => this.root + "Sensitivity";
            }
        }
    }
}
