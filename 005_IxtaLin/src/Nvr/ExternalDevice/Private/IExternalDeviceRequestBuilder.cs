/*
 * Declares conversion of each external-device write operation's input into a NameValueCollection
 * of request parameters, covering create, delete, events state, update and CA certificate
 * assignment.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace IxtaLin.Nvr.ExternalDevice.Private;

internal interface IExternalDeviceRequestBuilder
{
    NameValueCollection ToAddParameterList(CreateExternalDeviceRequest createExternalDeviceRequest);
    NameValueCollection ToDeleteParameterList(string id);
    NameValueCollection ToChangeEventStateParameterList(string id, bool isEnabled);
    NameValueCollection ToUpdateParameterList(UpdateExternalDeviceRequest updateExternalDeviceDto);
    NameValueCollection ToSetCACertificateParameterList(IReadOnlyList<string> certIds);
}
