/*
 * Response shape whose "data" field deserializes into a single TransformTableData.
 */
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class GetTableResponse : Response
	{
		[JsonProperty("data")]
		public TransformTableData Data { get; set; }
	}
}
