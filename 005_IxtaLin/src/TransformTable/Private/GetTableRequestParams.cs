/*
 * Serialized as the getTable request's "params" object, holding only the table "id".
 */
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class GetTableRequestParams
	{
		[JsonProperty("id")]
		public string Id { get; set; }
	}
}
