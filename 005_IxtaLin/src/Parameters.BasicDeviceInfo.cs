using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _BasicDeviceInfo
		{
			#region Backing
			readonly string root;

			internal _BasicDeviceInfo(string parentRoot)
			{
				root = $"{parentRoot}BasicDeviceInfo.";
			}
			#endregion // Backing

			/// <summary>Parameter: BasicDeviceInfo.BasicDeviceInfo</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string BasicDeviceInfo
			{ get { return $"{root}BasicDeviceInfo"; } }
		}
	}
}
