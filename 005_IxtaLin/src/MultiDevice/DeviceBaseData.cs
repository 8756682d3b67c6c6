/*
 * Holds a device's type, MAC address and address list, each set only by the constructor.
 */
using System.Collections.Generic;
using System.Linq;

namespace IxtaLin.MultiDevice
{
    public class DeviceBaseData
    {
        public DeviceBaseData(string deviceType, string macAddress, IEnumerable<string> addresses)
        {
            DeviceType = deviceType;
            MacAddress = macAddress;
            // ToList copies the sequence now, so later changes to the caller's collection don't
            // show here; a null sequence throws ArgumentNullException.
            Addresses = addresses.ToList();
        }

        public string DeviceType { get; private set; }
        public string MacAddress { get; private set; }
        public IReadOnlyCollection<string> Addresses { get; private set; }
    }
}
