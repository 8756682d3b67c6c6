/*
 * Supplies display strings for the machine's operating system, CPU, RAM and disks.
 */
namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public interface ISystemInformation
    {
        string GetOperatingSystemString();

        string GetCpuString();

        string GetRamString();

        string GetDisksString();
    }
}
