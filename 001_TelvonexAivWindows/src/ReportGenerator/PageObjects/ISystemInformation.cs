/*
 * Host description given as display strings for the operating system, CPU, RAM and disks.
 */
namespace Telvonex.Aiv.Windows.ReportGenerator.PageObjects
{
    public interface ISystemInformation
    {
        string GetOperatingSystemString();

        string GetCpuString();

        string GetRamString();

        string GetDisksString();
    }
}
