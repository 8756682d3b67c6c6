/*
 * Reports whether the legacy NATS library is in use.
 */
namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.NatsLibraryInfo;

public interface INatsLibraryInfoProvider
{
    bool IsUsingLegacyNatsLibrary();
}
