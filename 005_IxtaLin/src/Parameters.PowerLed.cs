namespace IxtaLin
{
    public static partial class Parameters
    {
        /// <summary>
        /// Container of several paths, not all accessible with readonly permission.
        /// Group of settings related to the Power LED indicator behavior.
        /// </summary>
        public class _PowerLed
        {
            /// <summary>
            /// This is the dotted prefix for power LED settings and always ends in "PowerLed.".
            /// </summary>
            private readonly string root;

            /// <summary>
            /// The parent root must end with a dot, because none is added before the group name.
            /// </summary>
            internal _PowerLed(string parentRoot)
            {
                // For example, a parent of "Root." gives "Root.PowerLed.", so Usage becomes
                // "Root.PowerLed.Usage".
                this.root = string.Format("{0}PowerLed.", parentRoot);
            }

            /// <summary> Enable white or blue/red Power LED indicator colors.</summary>
            public string Usage { get { return this.root + "Usage"; } }
        }
    }
}
