using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading.Tasks;

namespace IxtaLin.DeviceService.Private.Api.WSBaseNotificationServices
{
    [DebuggerStepThrough]
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    internal class SubscriptionManagerClient : ClientBase<SubscriptionManager>, SubscriptionManager
    {
        public SubscriptionManagerClient() { }

        public SubscriptionManagerClient(string endpointConfigurationName) : base(endpointConfigurationName) { }

        public SubscriptionManagerClient(string endpointConfigurationName, string remoteAddress) : base(
                                                                                                       endpointConfigurationName
                                                                                                     , remoteAddress) { }

        public SubscriptionManagerClient(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress) { }

        public SubscriptionManagerClient(Binding binding, EndpointAddress remoteAddress) : base(binding,
                                                                                                remoteAddress) { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        RenewResponse SubscriptionManager.Renew(RenewRequest request)
        {
            return Channel.Renew(request);
        }

        public Api.RenewResponse Renew(Renew Renew1)
        {
            var inValue = new RenewRequest();

            inValue.Renew = Renew1;

            return ((SubscriptionManager)this).Renew(inValue).RenewResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<RenewResponse> SubscriptionManager.RenewAsync(RenewRequest request)
        {
            return Channel.RenewAsync(request);
        }

        public Task<RenewResponse> RenewAsync(Renew Renew)
        {
            var inValue = new RenewRequest();

            inValue.Renew = Renew;

            return ((SubscriptionManager)this).RenewAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        UnsubscribeResponse SubscriptionManager.Unsubscribe(UnsubscribeRequest request)
        {
            return Channel.Unsubscribe(request);
        }

        public Api.UnsubscribeResponse Unsubscribe(Unsubscribe Unsubscribe1)
        {
            var inValue = new UnsubscribeRequest();

            inValue.Unsubscribe = Unsubscribe1;

            return ((SubscriptionManager)this).Unsubscribe(inValue).UnsubscribeResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<UnsubscribeResponse> SubscriptionManager.UnsubscribeAsync(UnsubscribeRequest request)
        {
            return Channel.UnsubscribeAsync(request);
        }

        public Task<UnsubscribeResponse> UnsubscribeAsync(Unsubscribe Unsubscribe)
        {
            var inValue = new UnsubscribeRequest();

            inValue.Unsubscribe = Unsubscribe;

            return ((SubscriptionManager)this).UnsubscribeAsync(inValue);
        }
    }
}
