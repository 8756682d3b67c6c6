/*
 * Produces dotted parameter names for the two log groups. _Log appends 'Log.' to its parent root,
 * and its Access and System getters each construct a child that appends its own segment. Every
 * getter then adds a setting name. Both children expose the same setting names, so only the middle
 * segment tells them apart. For parent root P, Access.MaxSize is P + 'Log.Access.MaxSize' and
 * System.MaxSize is P + 'Log.System.MaxSize'.
 */
namespace IxtaLin
{
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public class _Log
        {
            private readonly string root;
            /// <summary>
            /// The root ends in a dot after construction. The children depend on this, because they
            /// append their segment without adding a separator.
            /// </summary>
            internal _Log(string parentRoot) { this.root = string.Format("{0}Log.", parentRoot); }
            // direct nest: [param].[subID]  =  Log.Access
            public _Access Access
            {
                get
                {
                    return new _Access(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Log.System
            public _System System
            {
                get
                {
                    return new _System(this.root);
                }
            }
            
            public class _Access
            {
                private readonly string root;
                /// <summary>
                /// Given the log root P + 'Log.', this yields P + 'Log.Access.'. _System below does
                /// the same with 'System.'.
                /// </summary>
                internal _Access(string parentRoot) { this.root = string.Format("{0}Access.", parentRoot); }

                public string Critical
                {
                    get { return this.root + "Critical"; }
                }
                public string Informational
                {
                    get { return this.root + "Informational"; }
                }
                public string MaxSize
                {
                    get { return this.root + "MaxSize"; }
                }
                public string Warning
                {
                    get { return this.root + "Warning"; }
                }
            }
            
            public class _System
            {
                private readonly string root;
                internal _System(string parentRoot) { this.root = string.Format("{0}System.", parentRoot); }

                public string Critical
                {
                    get { return this.root + "Critical"; }
                }
                public string Informational
                {
                    get { return this.root + "Informational"; }
                }
                public string MaxSize
                {
                    get { return this.root + "MaxSize"; }
                }
                public string Warning
                {
                    get { return this.root + "Warning"; }
                }
            }
        }
    }
}
