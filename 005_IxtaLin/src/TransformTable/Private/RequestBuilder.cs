/*
 * Serializes Transform Table requests to JSON strings. Each request kind has two overloads: one
 * generates a fresh GUID string as the context, and the other takes the context from the caller.
 * Both fill the shared Request envelope with the method name and a two-part API version, and only
 * getTable adds a params object.
 */
using System;
using Newtonsoft.Json;

namespace IxtaLin.TransformTable.Private
{
	internal static class RequestBuilder
	{
		public static string BuildGetSupportedVersionsRequest(Version apiVersion)
		{
			return BuildGetSupportedVersionsRequest(apiVersion, Guid.NewGuid().ToString());
		}

		public static string BuildGetSupportedVersionsRequest(Version apiVersion, string context)
		{
			// ToString(2) keeps only major and minor, so Version 1.2.3 is sent as "1.2"; a null
			// apiVersion throws before anything is serialized.
			Request request = new Request()
			{
				ApiVersion = apiVersion.ToString(2),
				Context = context,
				Method = "getSupportedVersions"
			};

			return JsonConvert.SerializeObject(request);
		}

		public static string BuildListTablesRequest(Version apiVersion)
		{
			return BuildListTablesRequest(apiVersion, Guid.NewGuid().ToString());
		}

		public static string BuildListTablesRequest(Version apiVersion, string context)
		{
			Request request = new Request()
			{
				ApiVersion = apiVersion.ToString(2),
				Context = context,
				Method = "listTables"
			};

			return JsonConvert.SerializeObject(request);
		}

		public static string BuildGetTableRequest(Version apiVersion, string id)
		{
			return BuildGetTableRequest(apiVersion, id, Guid.NewGuid().ToString());
		}

		public static string BuildGetTableRequest(Version apiVersion, string id, string context)
		{
			// The id is passed through unchecked, so a null id is serialized as a JSON null inside
			// params.
			GetTableRequest request = new GetTableRequest()
			{
				ApiVersion = apiVersion.ToString(2),
				Context = context,
				Method = "getTable",
				Params = new GetTableRequestParams()
				{
					Id = id
				}
			};

			return JsonConvert.SerializeObject(request);
		}
	}
}
