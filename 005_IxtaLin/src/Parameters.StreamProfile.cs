/*
 * Builds stream-profile parameter names under parentRoot + "StreamProfile.". Each S entry exposes
 * Description, Name and Parameters leaves. It also has a Default child that repeats the same three
 * leaves one segment deeper. For a parent root of "A.", S(2).Name is "A.StreamProfile.S2.Name",
 * while S(2).Default.Name is "A.StreamProfile.S2.Default.Name".
 */
using System;
using Telvonex.Core.Contracts;

namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _StreamProfile
        {
            private readonly string root;
            internal _StreamProfile(string parentRoot)
            {
                this.root = string.Format("{0}StreamProfile.", parentRoot);
            }
            public string MaxGroups => this.root + "MaxGroups";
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
                    // Numeric templates give "S" + index; "*" gives a bare wildcard segment.
                    var infix = template.Equals("*") ? string.Empty : "S";
                    this.root = string.Format("{0}{1}{2}.", parentRoot, infix, template);
                }
                public string Description => this.root + "Description";
                public string Name => this.root + "Name";
                /// <summary>
                /// Inside _S, the simple name Parameters now resolves to this string property
                /// rather than the enclosing static class.
                /// </summary>
                public string Parameters => this.root + "Parameters";
                /// <summary>
                /// A new _Default is built from this entry's prefix on each access, so the Default
                /// names are always scoped to the same entry.
                /// </summary>
                public _Default Default => new _Default(this.root);

                public class _Default
                {
                    private readonly string root;
                    internal _Default(string parentRoot)
                    {
                        this.root = string.Format("{0}Default.", parentRoot);
                    }
                    public string Description => this.root + "Description";
                    public string Name => this.root + "Name";
                    public string Parameters => this.root + "Parameters";
                }
            }
        }
    }
}
