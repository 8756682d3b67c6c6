/*
 * Extends the base request envelope with a "params" object that carries the table id.
 */
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class GetTableRequest : Request
	{
		[JsonProperty(PropertyName = "params")]
		public GetTableRequestParams Params { get; set; }
	}
}
