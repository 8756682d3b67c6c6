/*
 * Finds the customer name in the system configuration's first child of type "System", under its
 * first Info item named "customer".
 */
using System.Linq;
using Telvonex.Aiv.Windows.Facades;

namespace Telvonex.Aiv.Windows.PdfGenerator.PageObjects
{
    /// <summary>
    /// The customer named in the system configuration.
    /// </summary>
    public class Customer
    {
        public Customer(Configuration systemConfiguration)
        {
            // Each null-conditional step leaves Name null when any level is missing.
            var system = systemConfiguration?.Configuration1?.FirstOrDefault(c => c.Type == "System");
            Name = system?.Info?.FirstOrDefault(i => i.Name == "customer")?.Value;
        }

        public string Name { get; }
    }
}
