using System.ServiceModel.Channels;
using System.ServiceModel.Description;

namespace IxtaLin.Common.WebServices
{
    /// <summary>
    /// Produces the WCF binding and client credential setup for one device, so each device can use
    /// its own security settings.
    /// </summary>
    internal interface IBindingConfiguration
    {
        /// <summary>
        /// Creates a binding from the supplied <paramref name="device"/>.
        /// </summary>
        /// <param name="device">Device to create binding from</param>
        Binding CreateBinding(BranenorDevice device);

        /// <summary>
        /// Applies configuration to a <see cref="ClientCredentials"/>.
        /// </summary>
        void ApplyTo(ClientCredentials clientCredentials, BranenorDevice device);
    }
}
