/*
 * Exposes a WCF binding for callers to build service channels with.
 */
namespace Telvonex.Web.BindingConfiguration;

using System.ServiceModel.Channels;

internal interface IBindingConfiguration
{
    Binding Binding { get; }
}
