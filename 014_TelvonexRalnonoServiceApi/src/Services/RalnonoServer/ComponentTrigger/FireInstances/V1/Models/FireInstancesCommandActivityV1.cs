/*
 * Activity options for firing instances: active, inactive or pulse; Active is the default zero
 * value.
 */
namespace Telvonex.Ralnono.ServiceApi.Services.RalnonoServer.ComponentTrigger.FireInstances.V1.Models;

public enum FireInstancesCommandActivityV1
{
    Active,
    Inactive,
    Pulse
}
