using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace IxtaLin.DeviceService.Api.Private
{
    [GeneratedCode("svcutil", "4.0.30319.17929")]
    [Serializable()]
    [DebuggerStepThrough()]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true, Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class CreatePullPointResponse
    {
        private EndpointReferenceType pullPointField;

        private System.Xml.XmlElement[] anyField;

        private System.Xml.XmlAttribute[] anyAttrField;

        [XmlElement(Order = 0)]
        public EndpointReferenceType PullPoint
        {
            get
            {
                return this.pullPointField;
            }
            set
            {
                this.pullPointField = value;
            }
        }

        [XmlAnyElement(Order = 1)]
        public System.Xml.XmlElement[] Any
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

        [XmlAnyAttribute()]
        public System.Xml.XmlAttribute[] AnyAttr
        {
            get
            {
                return this.anyAttrField;
            }
            set
            {
                this.anyAttrField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class Renew
    {
        private string terminationTimeField;

        private System.Xml.XmlElement[] anyField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public string TerminationTime
        {
            get
            {
                return this.terminationTimeField;
            }
            set
            {
                this.terminationTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 1)]
        public System.Xml.XmlElement[] Any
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
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("svcutil", "4.0.30319.17929")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true, Namespace = "http://docs.oasis-open.org/wsn/b-2")]
    public class RenewResponse
    {
        private System.Nullable<DateTime> terminationTimeField;

        private System.DateTime currentTimeField;

        private bool currentTimeFieldSpecified;

        private System.Xml.XmlElement[] anyField;

        [System.Xml.Serialization.XmlElementAttribute(IsNullable = true, Order = 0)]
        public System.Nullable<System.DateTime> TerminationTime
        {
            get
            {
                return this.terminationTimeField;
            }
            set
            {
                this.terminationTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order = 1)]
        public System.DateTime CurrentTime
        {
            get
            {
                return this.currentTimeField;
            }
            set
            {
                this.currentTimeField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool CurrentTimeSpecified
        {
            get
            {
                return this.currentTimeFieldSpecified;
            }
            set
            {
                this.currentTimeFieldSpecified = value;
            }
        }

        [System.Xml.Serialization.XmlAnyElementAttribute(Order = 2)]
        public System.Xml.XmlElement[] Any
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
    }
}

namespace IxtaLin.DeviceService.Api.Private.WSBaseNotificationServices
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    internal class NotificationProducerClient : ClientBase<NotificationProducer>, NotificationProducer
    {
        public NotificationProducerClient() { }

        public NotificationProducerClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public NotificationProducerClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public NotificationProducerClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public NotificationProducerClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        SubscribeResponse NotificationProducer.Subscribe(SubscribeRequest request)
        {
            return base.Channel.Subscribe(request);
        }

        public Private.SubscribeResponse Subscribe(Subscribe Subscribe1)
        {
            SubscribeRequest inValue = new SubscribeRequest();
            inValue.Subscribe = Subscribe1;
            SubscribeResponse retVal = ((NotificationProducer)(this)).Subscribe(inValue);
            return retVal.SubscribeResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<SubscribeResponse> NotificationProducer.SubscribeAsync(SubscribeRequest request)
        {
            return base.Channel.SubscribeAsync(request);
        }

        public Task<SubscribeResponse> SubscribeAsync(Subscribe Subscribe)
        {
            SubscribeRequest inValue = new SubscribeRequest();
            inValue.Subscribe = Subscribe;
            return ((NotificationProducer)(this)).SubscribeAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetCurrentMessageResponse NotificationProducer.GetCurrentMessage(GetCurrentMessageRequest request)
        {
            return base.Channel.GetCurrentMessage(request);
        }

        public Private.GetCurrentMessageResponse GetCurrentMessage(GetCurrentMessage GetCurrentMessage1)
        {
            GetCurrentMessageRequest inValue = new GetCurrentMessageRequest();
            inValue.GetCurrentMessage = GetCurrentMessage1;
            GetCurrentMessageResponse retVal = ((NotificationProducer)(this)).GetCurrentMessage(inValue);
            return retVal.GetCurrentMessageResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetCurrentMessageResponse> NotificationProducer.GetCurrentMessageAsync(GetCurrentMessageRequest request)
        {
            return base.Channel.GetCurrentMessageAsync(request);
        }

        public Task<GetCurrentMessageResponse> GetCurrentMessageAsync(GetCurrentMessage GetCurrentMessage)
        {
            GetCurrentMessageRequest inValue = new GetCurrentMessageRequest();
            inValue.GetCurrentMessage = GetCurrentMessage;
            return ((NotificationProducer)(this)).GetCurrentMessageAsync(inValue);
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    internal class PullPointClient : ClientBase<PullPoint>, PullPoint
    {
        public PullPointClient() { }

        public PullPointClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public PullPointClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public PullPointClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public PullPointClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        GetMessagesResponse PullPoint.GetMessages(GetMessagesRequest request)
        {
            return base.Channel.GetMessages(request);
        }

        public Private.GetMessagesResponse GetMessages(GetMessages GetMessages1)
        {
            GetMessagesRequest inValue = new GetMessagesRequest();
            inValue.GetMessages = GetMessages1;
            GetMessagesResponse retVal = ((PullPoint)(this)).GetMessages(inValue);
            return retVal.GetMessagesResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<GetMessagesResponse> PullPoint.GetMessagesAsync(GetMessagesRequest request)
        {
            return base.Channel.GetMessagesAsync(request);
        }

        public Task<GetMessagesResponse> GetMessagesAsync(GetMessages GetMessages)
        {
            GetMessagesRequest inValue = new GetMessagesRequest();
            inValue.GetMessages = GetMessages;
            return ((PullPoint)(this)).GetMessagesAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        DestroyPullPointResponse PullPoint.DestroyPullPoint(DestroyPullPointRequest request)
        {
            return base.Channel.DestroyPullPoint(request);
        }

        public Private.DestroyPullPointResponse DestroyPullPoint(DestroyPullPoint DestroyPullPoint1)
        {
            DestroyPullPointRequest inValue = new DestroyPullPointRequest();
            inValue.DestroyPullPoint = DestroyPullPoint1;
            DestroyPullPointResponse retVal = ((PullPoint)(this)).DestroyPullPoint(inValue);
            return retVal.DestroyPullPointResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<DestroyPullPointResponse> PullPoint.DestroyPullPointAsync(DestroyPullPointRequest request)
        {
            return base.Channel.DestroyPullPointAsync(request);
        }

        public Task<DestroyPullPointResponse> DestroyPullPointAsync(DestroyPullPoint DestroyPullPoint)
        {
            DestroyPullPointRequest inValue = new DestroyPullPointRequest();
            inValue.DestroyPullPoint = DestroyPullPoint;
            return ((PullPoint)(this)).DestroyPullPointAsync(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        void PullPoint.Notify(Notify request)
        {
            base.Channel.Notify(request);
        }

        public void Notify(Private.Notify Notify1)
        {
            Notify inValue = new Notify();
            inValue.Notify1 = Notify1;
            ((PullPoint)(this)).Notify(inValue);
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task PullPoint.NotifyAsync(Notify request)
        {
            return base.Channel.NotifyAsync(request);
        }

        public Task NotifyAsync(Private.Notify Notify1)
        {
            Notify inValue = new Notify();
            inValue.Notify1 = Notify1;
            return ((PullPoint)(this)).NotifyAsync(inValue);
        }
    }

    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    [DebuggerStepThrough()]
    internal class CreatePullPointClient : ClientBase<CreatePullPoint>, CreatePullPoint
    {
        public CreatePullPointClient() { }

        public CreatePullPointClient(string endpointConfigurationName) :
            base(endpointConfigurationName)
        {
        }

        public CreatePullPointClient(string endpointConfigurationName, string remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public CreatePullPointClient(string endpointConfigurationName, EndpointAddress remoteAddress) :
            base(endpointConfigurationName, remoteAddress)
        {
        }

        public CreatePullPointClient(System.ServiceModel.Channels.Binding binding, EndpointAddress remoteAddress) :
            base(binding, remoteAddress)
        { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        CreatePullPointResponse CreatePullPoint.CreatePullPoint(CreatePullPointRequest request)
        {
            return base.Channel.CreatePullPoint(request);
        }

        public Private.CreatePullPointResponse CreatePullPoint(Private.CreatePullPoint CreatePullPoint1)
        {
            CreatePullPointRequest inValue = new CreatePullPointRequest();
            inValue.CreatePullPoint = CreatePullPoint1;
            CreatePullPointResponse retVal = ((CreatePullPoint)(this)).CreatePullPoint(inValue);
            return retVal.CreatePullPointResponse1;
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        Task<CreatePullPointResponse> CreatePullPoint.CreatePullPointAsync(CreatePullPointRequest request)
        {
            return base.Channel.CreatePullPointAsync(request);
        }

        public Task<CreatePullPointResponse> CreatePullPointAsync(Private.CreatePullPoint CreatePullPoint)
        {
            CreatePullPointRequest inValue = new CreatePullPointRequest();
            inValue.CreatePullPoint = CreatePullPoint;
            return ((CreatePullPoint)(this)).CreatePullPointAsync(inValue);
        }
    }
}
