namespace IxtaLin
{
    public static partial class Parameters
    {
        /// <summary> Container of several paths, not all accessible with readonly permission. </summary>
        public class _NetworkLED
        {
            /// <summary>
            /// This is the dotted prefix for network LED settings and always ends in "NetworkLED.".
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before the group name.
            /// </summary>
            internal _NetworkLED(string parentRoot)
            {
                // For example, a parent of "Properties." gives "Properties.NetworkLED.".
                this.root = string.Format("{0}NetworkLED.", parentRoot);
            }

            /// <summary> Off while booting or when there is no network. Turns on when there is a valid network.</summary>
            public string Usage { get { return this.root + "Usage"; } }
        }
    }
}
