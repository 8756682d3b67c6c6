using Newtonsoft.Json;

namespace IxtaLin.TransformTable
{
	/// <summary>
	/// Representation of a description in a transform table.
	/// </summary>
	public class TransformTableDescription
	{
		/// <summary>
		/// Returned as an entry of listTables, with id being what getTable's params expect.
		/// </summary>
		public TransformTableDescription(string id, string description)
		{
			Id = id;
			Description = description;
		}

		/// <summary>
		/// Gets the Id of the description id.
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; private set; }

		/// <summary>
		/// Gets the description.
		/// </summary>
		[JsonProperty("description")]
		public string Description { get; private set; }
	}
}
