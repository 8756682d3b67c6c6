using Telvonex.Core.Contracts;
using System;
using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _AutoTracking
		{
			#region Backing
			readonly string root;

			internal _AutoTracking(string parentRoot)
			{
				root = $"{parentRoot}AutoTracking.";
			}
			#endregion // Backing

			/// <summary>Function: AutoTracking.A</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public _A A(int index)
			{
				Parameter.Requires(index >= 0, "index must be greater than or zero");
				return new _A(root, index.ToString());
			}

			/// <summary>Function: AutoTracking.A</summary>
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

				/// <summary>Parameter: AutoTracking.A[i].AutoZoomEnabled</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string AutoZoomEnabled
				{ get { return $"{root}AutoZoomEnabled"; } }

				/// <summary>Parameter: AutoTracking.A[i].PanLimitEnabled</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string PanLimitEnabled
				{ get { return $"{root}PanLimitEnabled"; } }

				/// <summary>Parameter: AutoTracking.A[i].PanLimitEnd</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string PanLimitEnd
				{ get { return $"{root}PanLimitEnd"; } }

				/// <summary>Parameter: AutoTracking.A[i].PanLimitStart</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string PanLimitStart
				{ get { return $"{root}PanLimitStart"; } }

				/// <summary>Parameter: AutoTracking.A[i].Running</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Running
				{ get { return $"{root}Running"; } }

				/// <summary>Parameter: AutoTracking.A[i].Sensitivity</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string Sensitivity
				{ get { return $"{root}Sensitivity"; } }

				/// <summary>Parameter: AutoTracking.A[i].TiltLimitEnabled</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string TiltLimitEnabled
				{ get { return $"{root}TiltLimitEnabled"; } }

				/// <summary>Parameter: AutoTracking.A[i].TiltMax</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string TiltMax
				{ get { return $"{root}TiltMax"; } }

				/// <summary>Parameter: AutoTracking.A[i].TiltMin</summary>
				/// <remarks>This is an auto-generated function, do not edit.</remarks>
				public string TiltMin
				{ get { return $"{root}TiltMin"; } }
			}
		}
	}
}
