// Namespaces that files of this part import and in which no file declares a type:
// Telvonex.Services (17 clients' interface files), IxtaLin.Common.Asynchronous (ActionTaskClient) and those
// the DynamicOverlays, Mqtt, RemoteService and OnScreenControls files import.
// They are declared here, empty, for those imports to resolve.
namespace Telvonex.Services
{
}

namespace IxtaLin.Common.Asynchronous
{
}

namespace IxtaLin.DeviceService.Model
{
}

namespace IxtaLin.Http.Request
{
}

namespace IxtaLin.Common.Response
{
}


namespace IxtaLin.PortManager.Private
{
}

namespace IxtaLin.Exceptions
{
}

namespace IxtaLin.Extensions
{
}

namespace IxtaLin.Json
{
}

namespace IxtaLin.OnScreenControls.Localization
{
}

namespace IxtaLin.Json.JsonRpc.Responses
{
}
