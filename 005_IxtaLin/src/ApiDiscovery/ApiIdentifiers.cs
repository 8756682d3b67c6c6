namespace IxtaLin.ApiDiscovery
{
    /// <summary>
    /// Contains identifiers for BRANENOR Apis.
    /// </summary>
    public sealed class ApiIdentifiers
    {
        /// <summary>
        /// The ApiId used for Disk Management API.
        /// </summary>
        public const string DiskManagement = "disk-management";

        /// <summary>
        /// The ApiId used for Network Settings API.
        /// </summary>
        public const string NetworkSettings = "network-settings";

        /// <summary>
        /// The ApiId used for Basic Device Info API.
        /// </summary>
        public const string BasicDeviceInfo = "basic-device-info";

        /// <summary>
        /// The ApiId used for Ntp API.
        /// </summary>
        public const string Ntp = "ntp";

        /// <summary>
        /// The ApiId used for External Device API.
        /// </summary>
        public const string ExternalDevice = "ext-ip-dev-info";

        /// <summary>
        /// The ApiId used for Parameter Cgi API.
        /// </summary>
        public const string ParamCgi = "param-cgi";

        /// <summary>
        /// The ApiId used for Time Service API.
        /// </summary>
        public const string TimeService = "time-service";

        /// <summary>
        /// The ApiId used for Recording Group API.
        /// </summary>
        public const string RecordingGroup = "recording-group";

        /// <summary>
        /// The ApiId used for Privacy Masking API.
        /// </summary>
        public const string PrivacyMasking = "privacy-mask";

        /// <summary>
        /// The ApiId used for OnScrennControl API.
        /// </summary>
        public const string OnScreenControls = "onscreencontrols";

        /// <summary>
        /// The ApiId used for Firmware Management API.
        /// </summary>
        public const string FirmwareManagement = "fwmgr";

        /// <summary>
        /// The ApiId used for Custom Firmware Certificate API.
        /// </summary>
        public const string CustomFirmwareCertificate = "custom-firmware-certificate";

        /// <summary>
        /// The ApiId used for Package Manager API.
        /// </summary>
        public const string PackageManager = "packagemanager";

        /// <summary>
        /// The ApiId used for Multicast DNS Service Discovery API.
        /// </summary>
        public const string Mdnssd = "mdnssd";

        /// <summary>
        /// The ApiId used for Capture Mode API.
        /// </summary>
        public const string CaptureMode = "capture-mode";

        /// <summary>
        /// The ApiId used for IO port Management API.
        /// </summary>
        public const string IOPortManagement = "io-port-management";

        /// <summary>
        /// The ApiId used for Overlay Image API.
        /// </summary>
        public const string OverlayImage = "overlayimage";

        /// <summary>
        /// The ApiId used for Stream Profiles API.
        /// </summary>
        public const string StreamProfiles = "stream-profiles";

        /// <summary>
        /// The ApiId used for SystemReady API.
        /// </summary>
        public const string SystemReady = "systemready";

        /// <summary>
        /// The ApiId used for UserManagement API.
        /// </summary>
        public const string UserManagement = "user-management";

        /// <summary>
        /// The ApiId used for NvrPoe API.
        /// </summary>
        public const string NvrPoe = "nvr-poe";

        /// <summary>
        /// The ApiId used for RecordingExport API.
        /// </summary>
        public const string RecordingExport = "recording-export";

        /// <summary>
        /// The ApiId used for RecordingStorageLimit API.
        /// </summary>
        public const string RecordingStorageLimit = "recording-storage-limit";

        /// <summary>
        /// The ApiId used for rtsp-over-websocket API.
        /// </summary>
        public const string RtspWebsocket = "rtsp-over-websocket";

        /// <summary>
        /// The ApiId used for disk-network-share API.
        /// </summary>
        public const string DiskNetworkShare = "disk-network-share";

        /// <summary>
        /// The ApiId used for customhttpheader API.
        /// </summary>
        public const string CustomHttpHeader = "customhttpheader";

        /// <summary>
        /// The ApiId used for ssh API.
        /// </summary>
        public const string Ssh = "ssh";

        /// <summary>
        /// The ApiId used for api-discovery API.
        /// </summary>
        public const string ApiDiscovery = "api-discovery";

        /// <summary>
        /// The ApiId used for upnp API.
        /// </summary>
        public const string UPnP = "upnp";

        /// <summary>
        /// The ApiId used for siren-and-light API.
        /// </summary>
        public const string SirenAndLight = "siren-and-light";

        /// <summary>
        /// The ApiId used for optics-control API.
        /// </summary>
        public const string OpticsControl = "optics-control";

        /// <summary>
        /// The ApiId used for raid API.
        /// </summary>
        public const string Raid = "raid";

        /// <summary>
        /// The ApiId used for audio-mixer API.
        /// </summary>
        public const string AudioMixer = "audio-mixer";

        /// <summary>
        /// The ApiId used for remoteservice API.
        /// </summary>
        public const string RemoteService = "remoteservice";

        /// <summary>
        /// The ApiId used for oak API.
        /// </summary>
        public const string Oak = "oak";

        /// <summary>
        /// The ApiId used for decoder API.
        /// </summary>
        public const string Decoder = "decoder";
    }
}
