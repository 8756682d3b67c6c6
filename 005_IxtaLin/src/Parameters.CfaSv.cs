using System;
using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _CfaSv
		{
			#region Backing
			readonly string root;

			internal _CfaSv(string parentRoot)
			{
				root = $"{parentRoot}CfaSv.";
			}
			#endregion // Backing

			/// <summary>Parameter: CfaSv.AudioSource</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string AudioSource
			{ get { return $"{root}AudioSource"; } }

			/// <summary>Parameter: CfaSv.BlockTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string BlockTime
			{ get { return $"{root}BlockTime"; } }

			/// <summary>Parameter: CfaSv.CoughingCountThreshold</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingCountThreshold
			{ get { return $"{root}CoughingCountThreshold"; } }

			/// <summary>Parameter: CfaSv.CoughingCountTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingCountTime
			{ get { return $"{root}CoughingCountTime"; } }

			/// <summary>Parameter: CfaSv.CoughingEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingEnable
			{ get { return $"{root}CoughingEnable"; } }

			/// <summary>Parameter: CfaSv.CoughingMinTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingMinTime
			{ get { return $"{root}CoughingMinTime"; } }

			/// <summary>Parameter: CfaSv.CoughingSensitivity</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingSensitivity
			{ get { return $"{root}CoughingSensitivity"; } }

			/// <summary>Parameter: CfaSv.CoughingTriggerLevel</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingTriggerLevel
			{ get { return $"{root}CoughingTriggerLevel"; } }

			/// <summary>Parameter: CfaSv.CoughingTriggerTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string CoughingTriggerTime
			{ get { return $"{root}CoughingTriggerTime"; } }

			/// <summary>Parameter: CfaSv.EULA</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string EULA
			{ get { return $"{root}EULA"; } }

			/// <summary>Parameter: CfaSv.HeartBeatEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string HeartBeatEnable
			{ get { return $"{root}HeartBeatEnable"; } }

			/// <summary>Parameter: CfaSv.HeartBeatSecond</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string HeartBeatSecond
			{ get { return $"{root}HeartBeatSecond"; } }

			/// <summary>Parameter: CfaSv.LicenseList</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string LicenseList
			{ get { return $"{root}LicenseList"; } }

			/// <summary>Parameter: CfaSv.Licensed</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Licensed
			{ get { return $"{root}Licensed"; } }

			/// <summary>Parameter: CfaSv.MsaEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MsaEnable
			{ get { return $"{root}MsaEnable"; } }

			/// <summary>Parameter: CfaSv.MsaPeerList</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MsaPeerList
			{ get { return $"{root}MsaPeerList"; } }

			/// <summary>Parameter: CfaSv.MsaPeerPort</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MsaPeerPort
			{ get { return $"{root}MsaPeerPort"; } }

			/// <summary>Parameter: CfaSv.MsaSecret</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MsaSecret
			{ get { return $"{root}MsaSecret"; } }

			/// <summary>Parameter: CfaSv.MsaUsePreSignedCert</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MsaUsePreSignedCert
			{ get { return $"{root}MsaUsePreSignedCert"; } }

			/// <summary>Parameter: CfaSv.OverlayCam1Enable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayCam1Enable
			{ get { return $"{root}OverlayCam1Enable"; } }

			/// <summary>Parameter: CfaSv.OverlayCam2Enable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayCam2Enable
			{ get { return $"{root}OverlayCam2Enable"; } }

			/// <summary>Parameter: CfaSv.OverlayCam3Enable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayCam3Enable
			{ get { return $"{root}OverlayCam3Enable"; } }

			/// <summary>Parameter: CfaSv.OverlayCam4Enable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayCam4Enable
			{ get { return $"{root}OverlayCam4Enable"; } }

			/// <summary>Parameter: CfaSv.OverlayH264Enable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayH264Enable
			{ get { return $"{root}OverlayH264Enable"; } }

			/// <summary>Parameter: CfaSv.OverlayH265Enable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayH265Enable
			{ get { return $"{root}OverlayH265Enable"; } }

			/// <summary>Parameter: CfaSv.OverlayJpegEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayJpegEnable
			{ get { return $"{root}OverlayJpegEnable"; } }

			/// <summary>Parameter: CfaSv.OverlayOtherEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayOtherEnable
			{ get { return $"{root}OverlayOtherEnable"; } }

			/// <summary>Parameter: CfaSv.OverlayQuadEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayQuadEnable
			{ get { return $"{root}OverlayQuadEnable"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramAlpha</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramAlpha
			{ get { return $"{root}OverlaySpectrogramAlpha"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramEnable
			{ get { return $"{root}OverlaySpectrogramEnable"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramRelHeight</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramRelHeight
			{ get { return $"{root}OverlaySpectrogramRelHeight"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramRelPosX</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramRelPosX
			{ get { return $"{root}OverlaySpectrogramRelPosX"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramRelPosY</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramRelPosY
			{ get { return $"{root}OverlaySpectrogramRelPosY"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramRelWidth</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramRelWidth
			{ get { return $"{root}OverlaySpectrogramRelWidth"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramTestPattern</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramTestPattern
			{ get { return $"{root}OverlaySpectrogramTestPattern"; } }

			/// <summary>Parameter: CfaSv.OverlaySpectrogramTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlaySpectrogramTime
			{ get { return $"{root}OverlaySpectrogramTime"; } }

			/// <summary>Parameter: CfaSv.OverlayTextAlpha</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextAlpha
			{ get { return $"{root}OverlayTextAlpha"; } }

			/// <summary>Parameter: CfaSv.OverlayTextBackgroundAlpha</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextBackgroundAlpha
			{ get { return $"{root}OverlayTextBackgroundAlpha"; } }

			/// <summary>Parameter: CfaSv.OverlayTextBoxAlpha</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextBoxAlpha
			{ get { return $"{root}OverlayTextBoxAlpha"; } }

			/// <summary>Parameter: CfaSv.OverlayTextEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextEnable
			{ get { return $"{root}OverlayTextEnable"; } }

			/// <summary>Parameter: CfaSv.OverlayTextRelHeight</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextRelHeight
			{ get { return $"{root}OverlayTextRelHeight"; } }

			/// <summary>Parameter: CfaSv.OverlayTextRelPosX</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextRelPosX
			{ get { return $"{root}OverlayTextRelPosX"; } }

			/// <summary>Parameter: CfaSv.OverlayTextRelPosY</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextRelPosY
			{ get { return $"{root}OverlayTextRelPosY"; } }

			/// <summary>Parameter: CfaSv.OverlayTextRelWidth</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayTextRelWidth
			{ get { return $"{root}OverlayTextRelWidth"; } }

			/// <summary>Parameter: CfaSv.OverlayUpdatePeriod</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayUpdatePeriod
			{ get { return $"{root}OverlayUpdatePeriod"; } }

			/// <summary>Parameter: CfaSv.OverlayVoutEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayVoutEnable
			{ get { return $"{root}OverlayVoutEnable"; } }

			/// <summary>Parameter: CfaSv.OverlayYCBCREnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayYCBCREnable
			{ get { return $"{root}OverlayYCBCREnable"; } }

			/// <summary>Parameter: CfaSv.RestoreDefaults</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string RestoreDefaults
			{ get { return $"{root}RestoreDefaults"; } }

			/// <summary>Parameter: CfaSv.SIMPLAuth</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string SIMPLAuth
			{ get { return $"{root}SIMPLAuth"; } }

			/// <summary>Parameter: CfaSv.SIMPLURL</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string SIMPLURL
			{ get { return $"{root}SIMPLURL"; } }

			/// <summary>Parameter: CfaSv.SpeakerFilterEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string SpeakerFilterEnable
			{ get { return $"{root}SpeakerFilterEnable"; } }

			/// <summary>Parameter: CfaSv.StorageCleanup</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageCleanup
			{ get { return $"{root}StorageCleanup"; } }

			/// <summary>Parameter: CfaSv.StorageCoughingSensitivity</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageCoughingSensitivity
			{ get { return $"{root}StorageCoughingSensitivity"; } }

			/// <summary>Parameter: CfaSv.StorageDevice</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageDevice
			{ get { return $"{root}StorageDevice"; } }

			/// <summary>Parameter: CfaSv.StorageEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageEnable
			{ get { return $"{root}StorageEnable"; } }

			/// <summary>Parameter: CfaSv.StorageMaxAgeDay</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageMaxAgeDay
			{ get { return $"{root}StorageMaxAgeDay"; } }

			/// <summary>Parameter: CfaSv.StorageMaxUsagePromille</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageMaxUsagePromille
			{ get { return $"{root}StorageMaxUsagePromille"; } }

			/// <summary>Parameter: CfaSv.StorageMaxUsedMB</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageMaxUsedMB
			{ get { return $"{root}StorageMaxUsedMB"; } }

			/// <summary>Parameter: CfaSv.StorageMinAvailableMB</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageMinAvailableMB
			{ get { return $"{root}StorageMinAvailableMB"; } }

			/// <summary>Parameter: CfaSv.StoragePreRecordingTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StoragePreRecordingTime
			{ get { return $"{root}StoragePreRecordingTime"; } }

			/// <summary>Parameter: CfaSv.StorageStressedVoiceSensitivity</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageStressedVoiceSensitivity
			{ get { return $"{root}StorageStressedVoiceSensitivity"; } }

			/// <summary>Parameter: CfaSv.StorageTotalRecordingTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StorageTotalRecordingTime
			{ get { return $"{root}StorageTotalRecordingTime"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceEnable</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceEnable
			{ get { return $"{root}StressedVoiceEnable"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceMinTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceMinTime
			{ get { return $"{root}StressedVoiceMinTime"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceMsaSensitivity</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceMsaSensitivity
			{ get { return $"{root}StressedVoiceMsaSensitivity"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceMsaWindowTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceMsaWindowTime
			{ get { return $"{root}StressedVoiceMsaWindowTime"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceSensitivity</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceSensitivity
			{ get { return $"{root}StressedVoiceSensitivity"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceTriggerLevel</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceTriggerLevel
			{ get { return $"{root}StressedVoiceTriggerLevel"; } }

			/// <summary>Parameter: CfaSv.StressedVoiceTriggerTime</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string StressedVoiceTriggerTime
			{ get { return $"{root}StressedVoiceTriggerTime"; } }

			/// <summary>Parameter: CfaSv.Version</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Version
			{ get { return $"{root}Version"; } }

			/// <summary>Parameter: CfaSv.Wizard</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Wizard
			{ get { return $"{root}Wizard"; } }
		}
	}
}
