using Telvonex.Core.Contracts;
using System;
using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _Audio
		{
			#region Backing
			readonly string root;

			internal _Audio(string parentRoot)
			{
				root = $"{parentRoot}Audio.";
			}
			#endregion // Backing

			/// <summary>Parameter: Audio.ConnectedClients</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ConnectedClients
			{ get { return $"{root}ConnectedClients"; } }

			/// <summary>Parameter: Audio.ConnectedPostClients</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ConnectedPostClients
			{ get { return $"{root}ConnectedPostClients"; } }

			/// <summary>Parameter: Audio.DSCP</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string DSCP
			{ get { return $"{root}DSCP"; } }

			/// <summary>Parameter: Audio.DuplexMode</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string DuplexMode
			{ get { return $"{root}DuplexMode"; } }

			/// <summary>Parameter: Audio.MaxListeners</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MaxListeners
			{ get { return $"{root}MaxListeners"; } }

			/// <summary>Parameter: Audio.MaxTransmitters</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string MaxTransmitters
			{ get { return $"{root}MaxTransmitters"; } }

			/// <summary>Parameter: Audio.NbrOfConfigs</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string NbrOfConfigs
			{ get { return $"{root}NbrOfConfigs"; } }

			/// <summary>Parameter: Audio.ReceiverBuffer</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ReceiverBuffer
			{ get { return $"{root}ReceiverBuffer"; } }

			/// <summary>Parameter: Audio.ReceiverTimeout</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ReceiverTimeout
			{ get { return $"{root}ReceiverTimeout"; } }

			/// <summary>Function: Audio.A</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _A A(int index)
			{
				Parameter.Requires(index >= 0, "index must be greater than or zero");
				return new _A(root, index.ToString());
			}

			/// <summary>Function: Audio.A</summary>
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

				/// <summary>Parameter: Audio.A[i].AlarmHighLimit</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AlarmHighLimit
				{ get { return $"{root}AlarmHighLimit"; } }

				/// <summary>Parameter: Audio.A[i].AlarmLevel</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AlarmLevel
				{ get { return $"{root}AlarmLevel"; } }

				/// <summary>Parameter: Audio.A[i].AlarmLowLimit</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AlarmLowLimit
				{ get { return $"{root}AlarmLowLimit"; } }

				/// <summary>Parameter: Audio.A[i].AlarmResolution</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AlarmResolution
				{ get { return $"{root}AlarmResolution"; } }

				/// <summary>Parameter: Audio.A[i].Enabled</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Enabled
				{ get { return $"{root}Enabled"; } }

				/// <summary>Parameter: Audio.A[i].HTTPMessageType</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string HTTPMessageType
				{ get { return $"{root}HTTPMessageType"; } }

				/// <summary>Parameter: Audio.A[i].Name</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Name
				{ get { return $"{root}Name"; } }

				/// <summary>Parameter: Audio.A[i].NbrOfChannels</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string NbrOfChannels
				{ get { return $"{root}NbrOfChannels"; } }

				/// <summary>Parameter: Audio.A[i].Source</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Source
				{ get { return $"{root}Source"; } }
			}
		}
	}
}
