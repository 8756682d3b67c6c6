/*
 * Appends fixed leaves to parentRoot + "StatusLED.", so FlashInterval becomes
 * "A.StatusLED.FlashInterval" for a parent root of "A.".
 */
namespace IxtaLin
{
    public static partial class Parameters
    {
        public class _StatusLED
        {
            private readonly string root;
            internal _StatusLED(string parentRoot)
            {
                this.root = string.Format("{0}StatusLED.", parentRoot);
            }
            public string FlashInterval => this.root + "FlashInterval";
            public string Usage => this.root + "Usage";
        }
    }
}
