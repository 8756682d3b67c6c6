/*
 * Reports whether the legacy NATS communication library is in use by reading a development feature
 * flag.
 */
using Telvonex.Ralnono.ServiceApi.FeatureToggling;
using JetBrains.Annotations;

namespace Telvonex.Ralnono.ServiceApi.NatsCommunication.NatsLibraryInfo;

[PublicAPI]
public class NatsLibraryInfoProvider : INatsLibraryInfoProvider
{
    public bool IsUsingLegacyNatsLibrary()
    {
        return DevelopmentFeatures.UseLegacyNatsCommunicationLibrary;
    }
}
