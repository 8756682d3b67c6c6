/*
 * Supplies the default Bonjour port and on/off defaults for SSDP, Bonjour, web-services and ONVIF
 * camera discovery; ISwiftServerDefaultValues extends it.
 */
namespace Telvonex.BodyWorn.Swift.SwiftCACore
{
    public interface ISwiftDiscoveryDefaultValues
    {
        int DefaultBonjourPort { get; }
        bool DefaultUseSsdpDiscovery { get; }
        bool DefaultUseBonjourDiscovery { get; }
        bool DefaultUseWebServicesDiscovery { get; }
        bool DefaultDiscoverTelvonexOnvifCameras { get; }
    }
}
