/*
 * Supplies an ISystemInformation describing the host for report pages.
 */
using Telvonex.Aiv.Windows.PdfGenerator.PageObjects;

namespace Telvonex.Aiv.Windows.Facades.Private
{
    public interface ISystemService
    {
        ISystemInformation GetSystemInformation();
    }
}
