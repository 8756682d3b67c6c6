using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Plugins
{
	/// <summary>
	/// Provides means of converting between dto-types for data serialization.
	/// </summary>
	public interface IDtoConverter
	{
		/// <summary>
		/// Gets the corresponding dto-type for the original type.
		/// </summary>
		Type TryGetDtoType(Type originalType);

		/// <summary>
		/// Converts an object of the original type into a dto-object type,
		/// </summary>
		object ToDto(object originalObject, Type originalType, DataContext context);

		/// <summary>
		/// Converts an object of a dto-type to an object of the original type.
		/// </summary>
		object FromDto(object dtoObject, Type originalType, DataContext context);
	}
}
