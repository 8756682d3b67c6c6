/*
 * Reads and writes one property by reflection. When the serializer reads a string property whose
 * value is empty, the provider reports it as null.
 */
namespace Telvonex.Web.Sites.Rest.Common.Serializer.Private;

using Newtonsoft.Json.Serialization;
using System.Reflection;

internal class EmptyStringToNullValueProvider : IValueProvider
{
	private readonly PropertyInfo propertyInfo;
	
	public EmptyStringToNullValueProvider(PropertyInfo propertyInfo)
	{
		this.propertyInfo = propertyInfo;
	}
	
	public object GetValue(object target)
	{
		var value = this.propertyInfo.GetValue(target);

		if (this.propertyInfo.PropertyType == typeof (string) && string.IsNullOrEmpty((string) value))
		{
			value = null;
		}

		return value;
	}

	public void SetValue(object target, object value)
	{
		// Values being set pass through unchanged, so the empty-to-null mapping applies only when
		// reading from an object.
		this.propertyInfo.SetValue(target, value);
	}
}
