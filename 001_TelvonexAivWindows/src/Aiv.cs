namespace Telvonex.Aiv.Windows
{
    public class Aiv
    {
        /// <summary>
        /// This entry point is empty, so it returns at once and ignores its arguments.
        /// </summary>
        public static void Main(string[] args)
        {
        }
    }
}
