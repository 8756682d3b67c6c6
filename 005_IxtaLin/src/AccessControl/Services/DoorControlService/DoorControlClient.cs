namespace IxtaLin.AccessControl.Services.DoorControlService
{
    using System.CodeDom.Compiler;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml;
    using System.Xml.Serialization;
    using Telvonex.Core.Logging;
    using IxtaLin.AccessControl.Private;
    using IxtaLin.Common.WebServices;

    /// <summary>
    /// Http client.
    /// </summary>
    /// <remarks>
    /// References:
    /// https://www.onvif.org/specs/srv/acc_door/ONVIF-AccessControl-ServiceSpec-v1707.pdf
    /// https://www.onvif.org/wp-content/uploads/2015/12/ONVIF_DoorControl_Service_Spec_v1202.pdf
    /// https://www.onvif.org/ver10/doorcontrol/wsdl/doorcontrol.wsdl
    /// https://www.onvif.org/ver10/doorcontrol/wsdl/axisdoorcontrol.wsdl
    /// </remarks>
    internal class DoorControlClient : IDoorControlClient
    {
        private readonly IBranenorWebServiceCaller<DoorControlPort> doorControlCaller;
        private readonly IBranenorWebServiceCaller<TelvonexDoorControlPort> telvonexDoorControlCaller;

        /// <summary>
        /// Initializes a new instance of the <see cref="DoorControlClient"/> class.
        /// </summary>
        /// <param name="doorControlCaller">The IDoorControlClient instance.</param>
        /// <param name="telvonexDoorControlCaller">The ITelvonexDoorControlClient instance.</param>
        public DoorControlClient(
            IBranenorWebServiceCaller<DoorControlPort> doorControlCaller,
            IBranenorWebServiceCaller<TelvonexDoorControlPort> telvonexDoorControlCaller)
        {
            this.doorControlCaller = doorControlCaller;
            this.telvonexDoorControlCaller = telvonexDoorControlCaller;
        }

        /// <summary>
        /// Get the information about one or multiple accessible doors.
        /// </summary>
        /// <param name="device">The device that provide the service.</param>
        /// <param name="tokens">A list of door tokens. If the list is empty, all doors should be returned.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The response.</returns>
        public async Task<GetDoorsResponse> GetDoorsAsync(BranenorDevice device, IEnumerable<string> tokens, CancellationToken ct)
        {
            try
            {
                var telvonexResponse = await this.telvonexDoorControlCaller.CallAsync(
                    doorControlService => doorControlService.GetDoor(
                        new GetDoorRequest1(tokens.ToArray())), device, ct);

                return Convert.To(telvonexResponse);
            }
            catch (BranenorProtocolException branenorProtocolException)
            {
                Log.Debug($"GetDoor {branenorProtocolException.GetType()}: {branenorProtocolException.Message}");
            }

            ////Fall back to generic onvif call

            var onvifResponse = await this.doorControlCaller.CallAsync(
                    doorControlService => doorControlService.GetDoor(new GetDoorRequest(tokens.ToArray())), device, ct);

            return Convert.To(onvifResponse);
        }

        /// <summary>
        /// Gets the information about all doors that are accessible.
        /// </summary>
        /// <param name="device">The device that provide the service.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The response.</returns>
        public async Task<GetDoorConfigurationsResponse> GetDoorConfigurationListAsync(BranenorDevice device, CancellationToken ct)
        {
            var telvonexResponse = await this.telvonexDoorControlCaller.CallAsync(
                doorControlService => doorControlService.GetDoorConfigurationList(new GetDoorConfigurationListRequest(100, null)), device, ct);

            return Convert.To(telvonexResponse);
        }

        /// <summary>
        /// Called to unlock the door in access mode, typically used by external security panels or as response to the corresponding event.
        /// </summary>
        /// <param name="device">The device that provide the service.</param>
        /// <param name="request">The request.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The task.</returns>
        public async Task AccessDoorAsync(BranenorDevice device, IxtaLin.AccessControl.AccessDoorRequest request, CancellationToken ct)
        {
            await this.doorControlCaller.CallAsync(
                dc => dc.AccessDoor(Convert.To(request)), device, ct);
        }

        /// <summary>
        /// Called to lock the door.
        /// </summary>
        /// <param name="device">The device that provide the service.</param>
        /// <param name="request">The request.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The task.</returns>
        public async Task LockDoorAsync(BranenorDevice device, LockDoorRequest request, CancellationToken ct)
        {
            await this.doorControlCaller.CallAsync(
                dc => dc.LockDoor(request.Token, null, new LockDoorExtension()), device, ct);
        }

        /// <summary>
        /// Called to unlock the door.
        /// </summary>
        /// <param name="device">The device that provide the service.</param>
        /// <param name="request">The request.</param>
        /// <param name="ct">The cancellation token.</param>
        /// <returns>The task.</returns>
        public async Task UnlockDoorAsync(BranenorDevice device, UnlockDoorRequest request, CancellationToken ct)
        {
            await this.doorControlCaller.CallAsync(
                dc => dc.UnlockDoor(request.Token, null, new UnlockDoorExtension()), device, ct);
        }
    }

    [GeneratedCode("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [DebuggerStepThrough]
    [XmlType(Namespace = "http://www.onvif.org/ver10/doorcontrol/wsdl")]
    public class ServiceCapabilities
    {
        private XmlElement[] anyField;

        private uint maxLimitField;

        private bool getDoorSupportedField;

        private bool getDoorSupportedFieldSpecified;

        private bool setDoorSupportedField;

        private bool setDoorSupportedFieldSpecified;

        private bool priorityConfigurationSupportedField;

        private bool priorityConfigurationSupportedFieldSpecified;

        [XmlAnyElement(Order = 0)]
        public XmlElement[] Any
        {
            get
            {
                return this.anyField;
            }
            set
            {
                this.anyField = value;
            }
        }

        [XmlAttribute]
        public uint MaxLimit
        {
            get
            {
                return this.maxLimitField;
            }
            set
            {
                this.maxLimitField = value;
            }
        }

        [XmlAttribute]
        public bool GetDoorSupported
        {
            get
            {
                return this.getDoorSupportedField;
            }
            set
            {
                this.getDoorSupportedField = value;
            }
        }

        [XmlIgnore]
        public bool GetDoorSupportedSpecified
        {
            get
            {
                return this.getDoorSupportedFieldSpecified;
            }
            set
            {
                this.getDoorSupportedFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public bool SetDoorSupported
        {
            get
            {
                return this.setDoorSupportedField;
            }
            set
            {
                this.setDoorSupportedField = value;
            }
        }

        [XmlIgnore]
        public bool SetDoorSupportedSpecified
        {
            get
            {
                return this.setDoorSupportedFieldSpecified;
            }
            set
            {
                this.setDoorSupportedFieldSpecified = value;
            }
        }

        [XmlAttribute]
        public bool PriorityConfigurationSupported
        {
            get
            {
                return this.priorityConfigurationSupportedField;
            }
            set
            {
                this.priorityConfigurationSupportedField = value;
            }
        }

        [XmlIgnore]
        public bool PriorityConfigurationSupportedSpecified
        {
            get
            {
                return this.priorityConfigurationSupportedFieldSpecified;
            }
            set
            {
                this.priorityConfigurationSupportedFieldSpecified = value;
            }
        }
    }
}
