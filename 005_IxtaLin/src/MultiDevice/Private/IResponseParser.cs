using System.Collections.Generic;

namespace IxtaLin.MultiDevice.Private
{
    /// <summary>
    /// Parses the base properties reply into one entry per device.
    /// </summary>
    internal interface IResponseParser
    {
        /// <summary>
        /// Responce from camera. GetBaseProperties.cgi API call responce xml.
        /// </summary>
        /// <param name="content">Camera responce</param>
        /// <returns>Read-only collection of DeviceBaseData</returns>
        IReadOnlyCollection<DeviceBaseData> GetBaseProperties(string content);
    }
}
