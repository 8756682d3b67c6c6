using Telvonex.Core.Contracts;
using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public partial class _Image
		{
			#region Backing
			readonly string root;

			internal _Image(string parentRoot)
			{
				root = $"{parentRoot}Image.";
			}
			#endregion // Backing

			/// <summary>Parameter: Image.DateFormat</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string DateFormat
			{ get { return $"{root}DateFormat"; } }

			/// <summary>Parameter: Image.MaxViewers</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MaxViewers
			{ get { return $"{root}MaxViewers"; } }

			/// <summary>Parameter: Image.MotionDetection</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MotionDetection
			{ get { return $"{root}MotionDetection"; } }

			/// <summary>Parameter: Image.NbrOfConfigs</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string NbrOfConfigs
			{ get { return $"{root}NbrOfConfigs"; } }

			/// <summary>Parameter: Image.OverlayPath</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverlayPath
			{ get { return $"{root}OverlayPath"; } }

			/// <summary>Parameter: Image.OverviewBorderMaskEnabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OverviewBorderMaskEnabled
			{ get { return $"{root}OverviewBorderMaskEnabled"; } }

			/// <summary>Parameter: Image.OwnDateFormat</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OwnDateFormat
			{ get { return $"{root}OwnDateFormat"; } }

			/// <summary>Parameter: Image.OwnDateFormatEnabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OwnDateFormatEnabled
			{ get { return $"{root}OwnDateFormatEnabled"; } }

			/// <summary>Parameter: Image.OwnTimeFormat</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OwnTimeFormat
			{ get { return $"{root}OwnTimeFormat"; } }

			/// <summary>Parameter: Image.OwnTimeFormatEnabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string OwnTimeFormatEnabled
			{ get { return $"{root}OwnTimeFormatEnabled"; } }

			/// <summary>Parameter: Image.PrivacyMaskType</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string PrivacyMaskType
			{ get { return $"{root}PrivacyMaskType"; } }

			/// <summary>Parameter: Image.RFCCompliantMultipartEnabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string RFCCompliantMultipartEnabled
			{ get { return $"{root}RFCCompliantMultipartEnabled"; } }

			/// <summary>Parameter: Image.Referrers</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Referrers
			{ get { return $"{root}Referrers"; } }

			/// <summary>Parameter: Image.ReferrersEnabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ReferrersEnabled
			{ get { return $"{root}ReferrersEnabled"; } }

			/// <summary>Parameter: Image.TimeFormat</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string TimeFormat
			{ get { return $"{root}TimeFormat"; } }

			/// <summary>Parameter: Image.TimeResolution</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string TimeResolution
			{ get { return $"{root}TimeResolution"; } }

			/// <summary>Parameter: Image.TriggerDataEnabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string TriggerDataEnabled
			{ get { return $"{root}TriggerDataEnabled"; } }
		}
	}
}
