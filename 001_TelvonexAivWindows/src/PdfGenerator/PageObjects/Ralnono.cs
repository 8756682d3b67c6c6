using System.Linq;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// The recording server (the system subject of the tests) with its memory sizes in kB.
    /// </summary>
    public class Ralnono : Subject
    {
        public Ralnono(Facades.Subject systemNormalTest, Facades.Subject systemLowLightTest)
            : base(systemNormalTest, systemLowLightTest)
        {
            var system = systemNormalTest ?? systemLowLightTest;
            Id = system?.Id;
            PhysicalMemory = system?.Info?.FirstOrDefault(i => i.Name == "physical_memory")?.Value;
            VirtualMemory = system?.Info?.FirstOrDefault(i => i.Name == "virtual_memory")?.Value;
        }

        public string PhysicalMemory { get; }

        public string VirtualMemory { get; }
    }
}
