using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _Bandwidth
		{
			#region Backing
			readonly string root;

			internal _Bandwidth(string parentRoot)
			{
				root = $"{parentRoot}Bandwidth.";
			}
			#endregion // Backing

			/// <summary>Parameter: Bandwidth.Limit</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Limit
			{ get { return $"{root}Limit"; } }
		}
	}
}
