using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	[GeneratedCode("Telvonex.Tools.BranenorParametersMaker", "1.0")]
	public static partial class Parameters
	{
		#region Backing
		static readonly string root = string.Empty;
		#endregion // Backing

		/// <summary>Group: API</summary>
		public static _API API
		{ get { return new _API(root); } }

		/// <summary>Group: Audio</summary>
		public static _Audio Audio
		{ get { return new _Audio(root); } }

		/// <summary>Group: AudioSource</summary>
		public static _AudioSource AudioSource
		{ get { return new _AudioSource(root); } }

		/// <summary>Group: AutoTracking</summary>
		public static _AutoTracking AutoTracking
		{ get { return new _AutoTracking(root); } }

		/// <summary>Group: TELVONEXImageHealthAnalytics</summary>
		public static _TELVONEXImageHealthAnalytics TELVONEXImageHealthAnalytics
		{ get { return new _TELVONEXImageHealthAnalytics(root); } }

		/// <summary>Group: Bandwidth</summary>
		public static _Bandwidth Bandwidth
		{ get { return new _Bandwidth(root); } }

		/// <summary>Group: BasicDeviceInfo</summary>
		public static _BasicDeviceInfo BasicDeviceInfo
		{ get { return new _BasicDeviceInfo(root); } }

		/// <summary>Group: Brand</summary>
		public static _Brand Brand
		{ get { return new _Brand(root); } }

		/// <summary>Group: CfaSv</summary>
		public static _CfaSv CfaSv
		{ get { return new _CfaSv(root); } }

		/// <summary>Group: HTTPS</summary>
		public static _HTTPS HTTPS
		{ get { return new _HTTPS(root); } }

		/// <summary>Group: Image</summary>
		public static _Image Image
		{ get { return new _Image(root); } }

		/// <summary>Group: ImageChannelSet</summary>
		public static _ImageChannelSet ImageChannelSet
		{ get { return new _ImageChannelSet(root); } }

		/// <summary>Group: ImageSource</summary>
		public static _ImageSource ImageSource
		{ get { return new _ImageSource(root); } }

		/// <summary>Group: Information</summary>
		public static _Information Information
		{ get { return new _Information(root); } }

		/// <summary>Group: Input</summary>
		public static _Input Input
		{ get { return new _Input(root); } }

		/// <summary>Group: IOPort</summary>
		public static _IOPort IOPort
		{ get { return new _IOPort(root); } }

		/// <summary>Group: Layout</summary>
		public static _Layout Layout
		{ get { return new _Layout(root); } }

		/// <summary>Group: LightControl</summary>
		public static _LightControl LightControl
		{ get { return new _LightControl(root); } }

		/// <summary>Group: Log</summary>
		public static _Log Log
		{ get { return new _Log(root); } }

		/// <summary>Group: MailLogd</summary>
		public static _MailLogd MailLogd
		{ get { return new _MailLogd(root); } }

		/// <summary>Group: Mechanics</summary>
		public static _Mechanics Mechanics
		{ get { return new _Mechanics(root); } }

		/// <summary>Group: MediaClip</summary>
		public static _MediaClip MediaClip
		{ get { return new _MediaClip(root); } }

		/// <summary>Group: Motion</summary>
		public static _Motion Motion
		{ get { return new _Motion(root); } }

		/// <summary>Group: Network</summary>
		public static _Network Network
		{ get { return new _Network(root); } }

		/// <summary>Group: NetworkLED</summary>
		public static _NetworkLED NetworkLED
		{ get { return new _NetworkLED(root); } }

		/// <summary>Group: NetworkShare</summary>
		public static _NetworkShare NetworkShare
		{ get { return new _NetworkShare(root); } }

		/// <summary>Group: Notify</summary>
		public static _Notify Notify
		{ get { return new _Notify(root); } }

		/// <summary>Group: Output</summary>
		public static _Output Output
		{ get { return new _Output(root); } }

		/// <summary>Group: PIRSensor</summary>
		public static _PIRSensor PIRSensor
		{ get { return new _PIRSensor(root); } }

		/// <summary>Group: PortManager</summary>
		public static _PortManager PortManager
		{ get { return new _PortManager(root); } }

		/// <summary>Group: PowerLed</summary>
		public static _PowerLed PowerLed
		{ get { return new _PowerLed(root); } }

		/// <summary>Group: Properties</summary>
		public static _Properties Properties
		{ get { return new _Properties(root); } }

		/// <summary>Group: PTZ</summary>
		public static _PTZ PTZ
		{ get { return new _PTZ(root); } }

		/// <summary>Group: Recording</summary>
		public static _Recording Recording
		{ get { return new _Recording(root); } }

		/// <summary>Group: RemoteAccess</summary>
		public static _RemoteAccess RemoteAccess
		{ get { return new _RemoteAccess(root); } }

		/// <summary>Group: RemotePort</summary>
		public static _RemotePort RemotePort
		{ get { return new _RemotePort(root); } }

		/// <summary>Group: RemoteService</summary>
		public static _RemoteService RemoteService
		{ get { return new _RemoteService(root); } }

		/// <summary>Group: Serial</summary>
		public static _Serial Serial
		{ get { return new _Serial(root); } }

		/// <summary>Group: Sersrvd</summary>
		public static _Sersrvd Sersrvd
		{ get { return new _Sersrvd(root); } }

		/// <summary>Group: SMTP</summary>
		public static _SMTP SMTP
		{ get { return new _SMTP(root); } }

		/// <summary>Group: SNMP</summary>
		public static _SNMP SNMP
		{ get { return new _SNMP(root); } }

		/// <summary>Group: SOCKS</summary>
		public static _SOCKS SOCKS
		{ get { return new _SOCKS(root); } }

		/// <summary>Group: StatusLED</summary>
		public static _StatusLED StatusLED
		{ get { return new _StatusLED(root); } }

		/// <summary>Group: Storage</summary>
		public static _Storage Storage
		{ get { return new _Storage(root); } }

		/// <summary>Group: StreamCache</summary>
		public static _StreamCache StreamCache
		{ get { return new _StreamCache(root); } }

		/// <summary>Group: StreamProfile</summary>
		public static _StreamProfile StreamProfile
		{ get { return new _StreamProfile(root); } }

		/// <summary>Group: System</summary>
		public static _System System
		{ get { return new _System(root); } }

		/// <summary>Group: Tampering</summary>
		public static _Tampering Tampering
		{ get { return new _Tampering(root); } }

		/// <summary>Group: TemperatureControl</summary>
		public static _TemperatureControl TemperatureControl
		{ get { return new _TemperatureControl(root); } }

		/// <summary>Group: Time</summary>
		public static _Time Time
		{ get { return new _Time(root); } }

		/// <summary>Group: WebService</summary>
		public static _WebService WebService
		{ get { return new _WebService(root); } }
	}
}
