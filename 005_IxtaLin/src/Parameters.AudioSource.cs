using Telvonex.Core.Contracts;
using System;
using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _AudioSource
		{
			#region Backing
			readonly string root;

			internal _AudioSource(string parentRoot)
			{
				root = $"{parentRoot}AudioSource.";
			}
			#endregion // Backing

			/// <summary>Parameter: AudioSource.NbrOfSources</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string NbrOfSources
			{ get { return $"{root}NbrOfSources"; } }

			/// <summary>Function: AudioSource.A</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _A A(int index)
			{
				Parameter.Requires(index >= 0, "index must be greater than or zero");
				return new _A(root, index.ToString());
			}

			/// <summary>Function: AudioSource.A</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _A A_All
			{ get { return new _A(root, "*"); } }

			/// <remarks>This is an auto-generated class, do not edit.</remarks>
			public class _A
			{
				#region Backing
				readonly string root;

				internal _A(string parentRoot, string template)
				{
					var t = template.Equals("*") ? string.Empty : "A";
					root = $"{parentRoot}{t}{template}.";
				}
				#endregion // Backing

				/// <summary>Parameter: AudioSource.A[i].AlarmLevel</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AlarmLevel
				{ get { return $"{root}AlarmLevel"; } }

				/// <summary>Parameter: AudioSource.A[i].AudioEncoding</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AudioEncoding
				{ get { return $"{root}AudioEncoding"; } }

				/// <summary>Parameter: AudioSource.A[i].AudioSupport</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AudioSupport
				{ get { return $"{root}AudioSupport"; } }

				/// <summary>Parameter: AudioSource.A[i].BitRate</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string BitRate
				{ get { return $"{root}BitRate"; } }

				/// <summary>Parameter: AudioSource.A[i].CustomReg</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string CustomReg
				{ get { return $"{root}CustomReg"; } }

				/// <summary>Parameter: AudioSource.A[i].HWSampleRate</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string HWSampleRate
				{ get { return $"{root}HWSampleRate"; } }

				/// <summary>Parameter: AudioSource.A[i].InputGain</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string InputGain
				{ get { return $"{root}InputGain"; } }

				/// <summary>Parameter: AudioSource.A[i].InputPreGain</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string InputPreGain
				{ get { return $"{root}InputPreGain"; } }

				/// <summary>Parameter: AudioSource.A[i].InputType</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string InputType
				{ get { return $"{root}InputType"; } }

				/// <summary>Parameter: AudioSource.A[i].MicrophoneBalanced</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string MicrophoneBalanced
				{ get { return $"{root}MicrophoneBalanced"; } }

				/// <summary>Parameter: AudioSource.A[i].MicrophonePower</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string MicrophonePower
				{ get { return $"{root}MicrophonePower"; } }

				/// <summary>Parameter: AudioSource.A[i].MicrophonePowerType</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string MicrophonePowerType
				{ get { return $"{root}MicrophonePowerType"; } }

				/// <summary>Parameter: AudioSource.A[i].Name</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Name
				{ get { return $"{root}Name"; } }

				/// <summary>Parameter: AudioSource.A[i].NbrOfChannels</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string NbrOfChannels
				{ get { return $"{root}NbrOfChannels"; } }

				/// <summary>Parameter: AudioSource.A[i].OutputGain</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string OutputGain
				{ get { return $"{root}OutputGain"; } }

				/// <summary>Parameter: AudioSource.A[i].SampleRate</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string SampleRate
				{ get { return $"{root}SampleRate"; } }

				/// <summary>Function: AudioSource.A.DynamicProcessing</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public _DynamicProcessing DynamicProcessing
				{ get { return new _DynamicProcessing(root); } }

				/// <remarks>This is an auto-generated class, do not edit.</remarks>
				public class _DynamicProcessing
				{
					#region Backing
					readonly string root;

					internal _DynamicProcessing(string parentRoot)
					{
						root = $"{parentRoot}DynamicProcessing.";
					}
					#endregion // Backing

					/// <summary>Parameter: AudioSource.A[i].DynamicProcessing.EchoCancellingEnabled</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string EchoCancellingEnabled
					{ get { return $"{root}EchoCancellingEnabled"; } }

					/// <summary>Parameter: AudioSource.A[i].DynamicProcessing.Enabled</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string Enabled
					{ get { return $"{root}Enabled"; } }

					/// <summary>Parameter: AudioSource.A[i].DynamicProcessing.NoiseCancellingEnabled</summary>
					/// <remarks>This is an auto-generated function, do not edit.</remarks>
					public string NoiseCancellingEnabled
					{ get { return $"{root}NoiseCancellingEnabled"; } }
				}
			}
		}
	}
}
