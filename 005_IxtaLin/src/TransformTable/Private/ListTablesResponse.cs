/*
 * Response shape whose "data" object wraps the list of table descriptions.
 */
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class ListTablesResponse : Response
	{
		[JsonProperty("data")]
		public ListTablesResponseData Data { get; set; }
	}
}
