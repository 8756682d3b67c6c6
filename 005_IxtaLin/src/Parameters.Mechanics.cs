/*
 * Produces dotted parameter names for the focus and zoom mechanics. _Mechanics appends
 * 'Mechanics.' to its parent root. Its Focus and Zoom getters each construct a new child that
 * appends 'Focus.' or 'Zoom.', and the child's getters add the setting name. Both children offer
 * identical setting names, so the middle segment alone keeps them apart: with parent root P,
 * Zoom.StepCount is P + 'Mechanics.Zoom.StepCount'.
 */
namespace IxtaLin
{
    using Telvonex.Core;
    using Telvonex.Core.Contracts; using Telvonex.Core.Contracts.Private; using System.CodeDom.Compiler;

    public static partial class Parameters
    {
        public class _Mechanics
        {
            private readonly string root;
            internal _Mechanics(string parentRoot) { this.root = string.Format("{0}Mechanics.", parentRoot); }
            // direct nest: [param].[subID]  =  Mechanics.Focus
            public _Focus Focus
            {
                // A fresh _Focus is built on every read. It only copies the prefix, so caching one
                // gives the same names.
                get
                {
                    return new _Focus(this.root);
                }
            }
            // direct nest: [param].[subID]  =  Mechanics.Zoom
            public _Zoom Zoom
            {
                get
                {
                    return new _Zoom(this.root);
                }
            }
            
            public class _Focus
            {
                private readonly string root;
                internal _Focus(string parentRoot) { this.root = string.Format("{0}Focus.", parentRoot); }

                public string MoveCount
                {
                    get { return this.root + "MoveCount"; }
                }
                public string StepCount
                {
                    get { return this.root + "StepCount"; }
                }
                public string ThresholdStepCount
                {
                    get { return this.root + "ThresholdStepCount"; }
                }
            }
            
            public class _Zoom
            {
                private readonly string root;
                /// <summary>
                /// Shares the trailing-dot convention with _Focus, so both produce names like P +
                /// 'Mechanics.Zoom.MoveCount'.
                /// </summary>
                internal _Zoom(string parentRoot) { this.root = string.Format("{0}Zoom.", parentRoot); }

                public string MoveCount
                {
                    get { return this.root + "MoveCount"; }
                }
                public string StepCount
                {
                    get { return this.root + "StepCount"; }
                }
                public string ThresholdStepCount
                {
                    get { return this.root + "ThresholdStepCount"; }
                }
            }
        }
    }
}
