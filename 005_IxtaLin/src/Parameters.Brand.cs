using System.CodeDom.Compiler;

namespace IxtaLin
{
	/// <remarks>This is an auto-generated file, do not edit.</remarks>
	public static partial class Parameters
	{
		/// <remarks>This is an auto-generated class, do not edit.</remarks>
		public class _Brand
		{
			#region Backing
			readonly string root;

			internal _Brand(string parentRoot)
			{
				root = $"{parentRoot}Brand.";
			}
			#endregion // Backing

			/// <summary>Parameter: Brand.Brand</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string Brand
			{ get { return $"{root}Brand"; } }

			/// <summary>Parameter: Brand.ProdFullName</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ProdFullName
			{ get { return $"{root}ProdFullName"; } }

			/// <summary>Parameter: Brand.ProdNbr</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ProdNbr
			{ get { return $"{root}ProdNbr"; } }

			/// <summary>Parameter: Brand.ProdShortName</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ProdShortName
			{ get { return $"{root}ProdShortName"; } }

			/// <summary>Parameter: Brand.ProdType</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ProdType
			{ get { return $"{root}ProdType"; } }

			/// <summary>Parameter: Brand.ProdVariant</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string ProdVariant
			{ get { return $"{root}ProdVariant"; } }

			/// <summary>Parameter: Brand.WebURL</summary>
			/// <remarks>This is an auto-generated function, do not edit.</remarks>
			public string WebURL
			{ get { return $"{root}WebURL"; } }
		}
	}
}
