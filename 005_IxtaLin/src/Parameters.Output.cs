namespace IxtaLin
{
    public static partial class Parameters
    {
        /// <summary>
        /// Container of several paths, not all accessible with readonly permission.
        /// This group provides information about output related parameters.
        /// </summary>
        public class _Output
        {
            /// <summary>
            /// This is the dotted prefix for output information and always ends in "Output.".
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before "Output".
            /// </summary>
            internal _Output(string parentRoot)
            {
                // For example, "Properties." gives "Properties.Output.", so NbrOfOutputs becomes
                // "Properties.Output.NbrOfOutputs".
                this.root = string.Format("{0}Output.", parentRoot);
            }

            /// <summary> The number of defined outputs in the product.</summary>
            public string NbrOfOutputs { get { return this.root + "NbrOfOutputs"; } }
        }
    }
}
