using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _TELVONEXImageHealthAnalytics
		{
			#region Backing
			readonly string root;

			internal _TELVONEXImageHealthAnalytics(string parentRoot)
			{
				root = $"{parentRoot}TELVONEXImageHealthAnalytics.";
			}
			#endregion // Backing

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.AutoRelearning</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string AutoRelearning
			{ get { return $"{root}AutoRelearning"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.BurntIn</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string BurntIn
			{ get { return $"{root}BurntIn"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.BurntInResolution</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string BurntInResolution
			{ get { return $"{root}BurntInResolution"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.ChannelSet</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ChannelSet
			{ get { return $"{root}ChannelSet"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.ONVIFEvents</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ONVIFEvents
			{ get { return $"{root}ONVIFEvents"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.PauseOnPTZMovement</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string PauseOnPTZMovement
			{ get { return $"{root}PauseOnPTZMovement"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.SaveEventsImages</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string SaveEventsImages
			{ get { return $"{root}SaveEventsImages"; } }

			/// <summary>Parameter: TELVONEXImageHealthAnalytics.SaveEventsImagesNumberKept</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string SaveEventsImagesNumberKept
			{ get { return $"{root}SaveEventsImagesNumberKept"; } }
		}
	}
}
