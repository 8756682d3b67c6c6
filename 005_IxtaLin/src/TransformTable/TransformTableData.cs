using Newtonsoft.Json;

namespace IxtaLin.TransformTable
{
	/// <summary>
	/// Representation of a transform table. A table is a look up table that
	/// maps a camera's "native" coordinate system to a cartesian system.
	/// </summary>
	public class TransformTableData
	{
		/// <summary>
		/// Both values are stored as given. The table itself is kept as an opaque string.
		/// </summary>
		public TransformTableData(string id, string table)
		{
			Id = id;
			Table = table;
		}

		/// <summary>
		/// Gets the Id of the table.
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; private set; }

		/// <summary>
		/// Gets the lookup table.
		/// </summary>
		[JsonProperty("table")]
		public string Table { get; private set; }
	}
}
