/*
 * Keeps camel-case property names but changes how required properties are serialized. They are
 * written even when they hold default values, and their values are read through
 * EmptyStringToNullValueProvider.
 */
namespace Telvonex.Web.Sites.Rest.Common.Serializer.Private;

using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

internal class CustomContractResolver : CamelCasePropertyNamesContractResolver
{
	protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
	{
		var property = base.CreateProperty(member, memberSerialization);

		if (property.Required == Required.Always)
		{
			// This overrides the serializer-wide Ignore setting, so a required port of 0 is still
			// emitted.
			property.DefaultValueHandling = DefaultValueHandling.Include;
			property.ValueProvider = new EmptyStringToNullValueProvider(member as PropertyInfo);
		}

		return property;
	}
}
