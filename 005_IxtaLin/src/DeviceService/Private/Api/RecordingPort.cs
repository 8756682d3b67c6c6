namespace IxtaLin.DeviceService.Private.Api
{
    using System.CodeDom.Compiler;
    using System.ServiceModel;
    using System.Threading.Tasks;
    using System.Xml.Serialization;

    [GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "8.0.0")]
    [ServiceContractAttribute(Namespace = "http://www.onvif.org/ver10/recording/wsdl", ConfigurationName = "IxtaLin.DeviceService.Private.Api.RecordingPort")]
    internal interface RecordingPort
    {

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/CreateRecording", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "RecordingToken")]
        string CreateRecording(RecordingConfiguration RecordingConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/CreateRecording", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "RecordingToken")]
        Task<string> CreateRecordingAsync(RecordingConfiguration RecordingConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/DeleteRecording", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void DeleteRecording(string RecordingToken);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/DeleteRecording", ReplyAction = "*")]
        Task DeleteRecordingAsync(string RecordingToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordings", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "RecordingItem")]
        GetRecordingsResponse GetRecordings(GetRecordingsRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordings", ReplyAction = "*")]
        Task<GetRecordingsResponse> GetRecordingsAsync(GetRecordingsRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetRecordingConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void SetRecordingConfiguration(string RecordingToken, RecordingConfiguration RecordingConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetRecordingConfiguration", ReplyAction = "*")]
        Task SetRecordingConfigurationAsync(string RecordingToken, RecordingConfiguration RecordingConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "RecordingConfiguration")]
        RecordingConfiguration GetRecordingConfiguration(string RecordingToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingConfiguration", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "RecordingConfiguration")]
        Task<RecordingConfiguration> GetRecordingConfigurationAsync(string RecordingToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/CreateTrack", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "TrackToken")]
        string CreateTrack(string RecordingToken, TrackConfiguration TrackConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/CreateTrack", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "TrackToken")]
        Task<string> CreateTrackAsync(string RecordingToken, TrackConfiguration TrackConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/DeleteTrack", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void DeleteTrack(string RecordingToken, string TrackToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/DeleteTrack", ReplyAction = "*")]
        Task DeleteTrackAsync(string RecordingToken, string TrackToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetTrackConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "TrackConfiguration")]
        TrackConfiguration GetTrackConfiguration(string RecordingToken, string TrackToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetTrackConfiguration", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "TrackConfiguration")]
        Task<TrackConfiguration> GetTrackConfigurationAsync(string RecordingToken, string TrackToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetTrackConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void SetTrackConfiguration(string RecordingToken, string TrackToken, TrackConfiguration TrackConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetTrackConfiguration", ReplyAction = "*")]
        Task SetTrackConfigurationAsync(string RecordingToken, string TrackToken, TrackConfiguration TrackConfiguration);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/CreateRecordingJob", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        CreateRecordingJobResponse CreateRecordingJob(CreateRecordingJobRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/CreateRecordingJob", ReplyAction = "*")]
        Task<CreateRecordingJobResponse> CreateRecordingJobAsync(CreateRecordingJobRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/DeleteRecordingJob", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void DeleteRecordingJob(string JobToken);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/DeleteRecordingJob", ReplyAction = "*")]
        Task DeleteRecordingJobAsync(string JobToken);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingJobs", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "JobItem")]
        GetRecordingJobsResponse GetRecordingJobs(GetRecordingJobsRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingJobs", ReplyAction = "*")]
        Task<GetRecordingJobsResponse> GetRecordingJobsAsync(GetRecordingJobsRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetRecordingJobConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        SetRecordingJobConfigurationResponse SetRecordingJobConfiguration(SetRecordingJobConfigurationRequest request);
        
        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetRecordingJobConfiguration", ReplyAction = "*")]
        Task<SetRecordingJobConfigurationResponse> SetRecordingJobConfigurationAsync(SetRecordingJobConfigurationRequest request);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingJobConfiguration", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "JobConfiguration")]
        RecordingJobConfiguration GetRecordingJobConfiguration(string JobToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingJobConfiguration", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "JobConfiguration")]
        Task<RecordingJobConfiguration> GetRecordingJobConfigurationAsync(string JobToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetRecordingJobMode", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        void SetRecordingJobMode(string JobToken, string Mode);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/SetRecordingJobMode", ReplyAction = "*")]
        Task SetRecordingJobModeAsync(string JobToken, string Mode);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingJobState", ReplyAction = "*")]
        [XmlSerializerFormatAttribute(SupportFaults = true)]
        [ServiceKnownType(typeof(MessageDescription))]
        [ServiceKnownType(typeof(ConfigurationEntity))]
        [ServiceKnownType(typeof(DeviceEntity))]
        [return: MessageParameterAttribute(Name = "State")]
        RecordingJobStateInformation GetRecordingJobState(string JobToken);

        [OperationContractAttribute(Action = "http://www.onvif.org/ver10/recording/wsdl/GetRecordingJobState", ReplyAction = "*")]
        [return: MessageParameterAttribute(Name = "State")]
        Task<RecordingJobStateInformation> GetRecordingJobStateAsync(string JobToken);
    }
}
