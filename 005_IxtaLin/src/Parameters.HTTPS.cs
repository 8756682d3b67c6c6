using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _HTTPS
		{
			#region Backing
			readonly string root;

			internal _HTTPS(string parentRoot)
			{
				root = $"{parentRoot}HTTPS.";
			}
			#endregion // Backing

			/// <summary>Parameter: HTTPS.AllowSSLV3</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string AllowSSLV3
			{ get { return $"{root}AllowSSLV3"; } }

			/// <summary>Parameter: HTTPS.AllowTLS1</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string AllowTLS1
			{ get { return $"{root}AllowTLS1"; } }

			/// <summary>Parameter: HTTPS.Certificate</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Certificate
			{ get { return $"{root}Certificate"; } }

			/// <summary>Parameter: HTTPS.Ciphers</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Ciphers
			{ get { return $"{root}Ciphers"; } }

			/// <summary>Parameter: HTTPS.Enabled</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Enabled
			{ get { return $"{root}Enabled"; } }

			/// <summary>Parameter: HTTPS.Port</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Port
			{ get { return $"{root}Port"; } }
		}
	}
}
