/*
 * Builds short display strings for the report from WMI queries, one query per method. Each method
 * first checks that it runs on Windows and otherwise returns a fixed unknown text. The methods
 * keep no state, so they can be called in any order.
 */
using System;
using System.Linq;
using System.Management;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// Reads OS, CPU, RAM and disk details through WMI as display strings for the report. WMI
    /// exists on Windows only; elsewhere each value reads as unknown.
    /// </summary>
    public class SystemInformation : ISystemInformation
    {
        public string GetOperatingSystemString()
        {
            if (!OperatingSystem.IsWindows())
            {
                return "Unknown OS";
            }

            // Returns the caption and architecture of the first result that has both, joined by a
            // space; if no result has both, the unknown text follows.
            var mo = new ManagementObjectSearcher("select * from Win32_OperatingSystem");

            foreach (var item in mo.Get())
            {
                var caption = item["Caption"];
                var archType = item["OSArchitecture"];
                if (caption != null && archType != null)
                {
                    return caption + " " + archType;
                }
            }
            return "Unknown OS";
        }

        public string GetCpuString()
        {
            if (!OperatingSystem.IsWindows())
            {
                return "Unknown CPU";
            }

            var mo = new ManagementObjectSearcher("select name from win32_processor");

            // Only the first processor with a name is reported, so a machine with several
            // processors shows one name.
            foreach (var item in mo.Get())
            {
                var name = item["name"];

                if (name != null)
                {
                    return name.ToString();
                }
            }
            return "Unknown CPU";
        }

        public string GetRamString()
        {
            if (!OperatingSystem.IsWindows())
            {
                return "Unknown RAM";
            }

            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("select capacity from win32_PhysicalMemory");
            // Module capacities are summed as unsigned 64-bit numbers; the unboxing cast to ulong
            // needs each WMI value to be boxed as exactly that type.
            ulong totalRamSize = 0;
            foreach (var actItem in moSearcher.Get())
            {
                var mem = actItem["capacity"];
                if (mem != null)
                {
                    totalRamSize += (ulong)mem;
                }
            }
            return BytesToString(totalRamSize) + " of RAM";
        }

        public string GetDisksString()
        {
            if (!OperatingSystem.IsWindows())
            {
                return "Unknown disks";
            }

            string disks = string.Empty;
            ManagementObjectSearcher moSearcher = new ManagementObjectSearcher("select * from win32_logicaldisk");
            foreach (var actItem in moSearcher.Get())
            {
                var deviceName = actItem["name"];
                var driveType = actItem["DriveType"];
                if (deviceName != null && driveType != null && (uint)driveType == 3) // 3 = "Local disk", avoids network storage etc.
                {
                    var size = actItem["Size"];
                    // Each local disk adds ", name Total size: N GB", so the built string starts
                    // with a separator.
                    disks += string.Format(", {0} Total size: {1}", deviceName, BytesToString((ulong)size));
                }
            }
            // Dropping the first two characters removes that leading ", ", e.g. ", C: Total size:
            // 476 GB, D: Total size: 931 GB" becomes "C: Total size: 476 GB, D: Total size: 931
            // GB".
            disks = disks.Remove(0, 2); // remove, should only be commas between disks
            return disks;
        }

        private static string BytesToString(ulong size)
        {
            // Divides by 1024 cubed and truncates to whole gigabytes: 17179869184 bytes gives "16
            // GB" and 1.5 GB gives "1 GB".
            return string.Format("{0} GB", (ulong)(size / Math.Pow(1024, 3)));
        }
    }
}
