using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    /// <summary>
    /// Supplies the machine details shown in the report.
    /// </summary>
    public class SystemService : ISystemService
    {
        /// <summary>
        /// Gets the system Information.
        /// </summary>
        /// <returns>
        /// System information.
        /// </returns>
        public ISystemInformation GetSystemInformation()
        {
            return new SystemInformation();
        }
    }
}
