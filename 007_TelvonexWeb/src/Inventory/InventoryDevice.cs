/*
 * Pairs a device serial number with its model and renders the pair as one text line.
 */
using Telvonex.Core.Contracts;
using System.Globalization;

namespace Telvonex.Web.Inventory;

public class InventoryDevice {
    public InventoryDevice(string serialNumber, string model) {
        Parameter.RequiresNotNullOrWhiteSpace(serialNumber);
        Parameter.RequiresNotNullOrWhiteSpace(model);

        SerialNumber = serialNumber;
        Model = model;
    }

    public string SerialNumber { get; private set; }
    public string Model { get; private set; }

    public override string ToString() {
        // Serial ABC1 with model M2 yields "ABC1 - M2", with a space-hyphen-space separator.
        return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", SerialNumber, Model);
    }
}
