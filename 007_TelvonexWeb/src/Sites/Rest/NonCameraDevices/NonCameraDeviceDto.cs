namespace Telvonex.Web.Sites.Rest.NonCameraDevices;

using Newtonsoft.Json;

/// <summary>
/// A non-camera device.
/// </summary>
[JsonObject]
public class NonCameraDeviceDto : SaveNonCameraDeviceDto;
