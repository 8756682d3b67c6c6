/*
 * Collects installation details for the report: three values from the configuration entry of type
 * System, and four host descriptions from the system information source. All reads run in one try
 * block, so a non-fatal failure is logged and every property not yet assigned stays null.
 */
using System;
using System.Linq;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    public class Installation
    {
        /// <summary>
        /// The order decides what survives a failure: if GetCpuString throws, the three
        /// configuration values and OperatingSystem are kept, while Cpu, Ram and Disks stay null.
        /// </summary>
        public Installation(Configuration systemConfiguration, ISystemInformation systemInfo)
        {
            try
            {
                this.MainApplicationVersion = GetValue(systemConfiguration, "mainApplicationVersion");
                this.SystemName = GetValue(systemConfiguration, "name");
                this.SystemId = GetValue(systemConfiguration, "systemId");
                this.OperatingSystem = systemInfo.GetOperatingSystemString();
                this.Cpu = systemInfo.GetCpuString();
                this.Ram = systemInfo.GetRamString();
                this.Disks = systemInfo.GetDisksString();
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Error(e);
            }
        }

        public string MainApplicationVersion { get; }
        
        public string SystemId { get; }

        public string SystemName { get; }

        public string OperatingSystem { get; }

        public string Cpu { get; }

        public string Ram { get; }

        public string Disks { get; }

        /// <summary>
        /// Only the first System entry is searched. Returns an empty string rather than null when
        /// there is no System entry or no Info entry with that name.
        /// </summary>
        private static string GetValue(Configuration systemConfiguration, string name)
        {
            var config = systemConfiguration.Configuration1.FirstOrDefault(c => c.Type == "System");
            return config?.Info.FirstOrDefault(i => i.Name == name)?.Value ?? string.Empty;
        }
    }
}
