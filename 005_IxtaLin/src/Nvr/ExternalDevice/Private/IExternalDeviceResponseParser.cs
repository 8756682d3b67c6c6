/*
 * Declares parsing of raw response strings for the three external-device reads: the device list,
 * the events-enabled flag and the CA certificates.
 */
using System.Collections.Generic;

namespace IxtaLin.Nvr.ExternalDevice.Private;

internal interface IExternalDeviceResponseParser
{
    IReadOnlyList<ListedExternalDeviceDto> ParseListDevicesResponse(string response);
    bool ParseGetEventsEnabledResponse(string response);
    IReadOnlyList<CACertficateDto> ParseGetCACertficateResponse(string response);
}
