using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

using IxtaLin.Param;

namespace IxtaLin.AssignIP.Private
{
    /// <summary>
    /// An implementation of the IAssignIPClient interface
    /// </summary>
    internal class AssignIPClient : IAssignIPClient
    {
        /// <summary>
        /// The parameter value for enabling DHCP
        /// </summary>
        private const string EnableDhcp = "dhcp";

        /// <summary>
        /// The parameter value for disabling DHCP
        /// </summary>
        private const string DisableDhcp = "none";

        /// <summary>
        /// The parameter value used for 'yes'
        /// </summary>
        private const string Yes = "yes";

        /// <summary>
        /// The parameter value used for 'no'
        /// </summary>
        private const string No = "no";

        /// <summary>
        /// The param client
        /// </summary>
        private readonly IParamClient paramClient;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssignIPClient"/> class
        /// </summary>
        /// <param name="paramClient">The parameter client</param>
        public AssignIPClient(IParamClient paramClient)
        {
            this.paramClient = paramClient;
        }

        /// <summary>
        /// Sends the request to use DHCP for the network settings
        /// </summary>
        /// <param name="device">The camera</param>
        /// <param name="ct">Propagates notification that operations should be canceled</param>
        /// <returns>A task representing status of the asynchronous operation</returns>
        public async Task EnableDhcpAsync(BranenorDevice device, CancellationToken ct)
        {
            // Turning on DHCP for the address alone would leave the resolver and volatile host
            // name fixed, so all three are switched together to keep them in step.
            var parameterSet = new NameValueCollection()
            {
                { Parameters.Network.BootProto, EnableDhcp },
                { Parameters.Network.Resolver.ObtainFromDHCP, Yes },
                { Parameters.Network.VolatileHostName.ObtainFromDHCP, Yes },
            };

            // All three values go in one call with admin rights, so the camera gets the whole set
            // in a single request rather than a half-switched state.
            await this.paramClient.SetParametersAsync(device, UserGroup.Admin, parameterSet, ct);
        }

        /// <summary>
        /// Sends the request to use static ip for the network settings
        /// </summary>
        /// <param name="device">The camera</param>
        /// <param name="address">The fixed camera address</param>
        /// <param name="subnetMask">The camera sub net mask</param>
        /// <param name="defaultRouter">The camera default router</param>
        /// <param name="ct">Propagates notification that operations should be canceled</param>
        /// <returns>A task representing status of the asynchronous operation</returns>
        public async Task SetStaticIpAsync(BranenorDevice device, string address, string subnetMask, string defaultRouter, CancellationToken ct)
        {
            // The address, mask and router are passed through as given with no format check; a bad
            // value is left for the camera to reject.
            var parameterSet = new NameValueCollection()
            {
                { Parameters.Network.IPAddress, address },
                { Parameters.Network.SubnetMask, subnetMask },
                { Parameters.Network.DefaultRouter, defaultRouter },
                { Parameters.Network.BootProto, DisableDhcp },
                { Parameters.Network.Resolver.ObtainFromDHCP, No },
                { Parameters.Network.VolatileHostName.ObtainFromDHCP, No }
            };

            // As with DHCP, the settings are sent together with admin rights in one call.
            await this.paramClient.SetParametersAsync(device, UserGroup.Admin, parameterSet, ct);
        }
    }
}
