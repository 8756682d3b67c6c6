/*
 * Copies an excluded device configuration's Id and the values of its first Info items named "name"
 * and "exclusionInfo".
 */
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// A device left out of the verification, with the reason.
    /// </summary>
    public class ExcludedDevice
    {
        public ExcludedDevice(Configuration excludedDevice)
        {
            Id = excludedDevice.Id;
            // Name and ExclusionInfo stay null when Info or the matching item is absent.
            Name = excludedDevice.Info?.FirstOrDefault(i => i.Name == "name")?.Value;
            ExclusionInfo = excludedDevice.Info?.FirstOrDefault(i => i.Name == "exclusionInfo")?.Value;
        }

        public string Id { get; }

        public string Name { get; }

        public string ExclusionInfo { get; }
    }
}
