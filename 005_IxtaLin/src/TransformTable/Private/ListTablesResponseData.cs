/*
 * Inner "data" object of a list response, holding the "items" array of table descriptions.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal class ListTablesResponseData
	{
		[JsonProperty("items")]
		public IList<TransformTableDescription> Items { get; set; }
	}
}
