/*
 * Checks whether a type has a DTO form, maps it to its DTO type, and converts objects to and from
 * DTOs under a DataContext.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Connection.Serializing.Private
{
	internal interface IDtoConverterService
	{
		bool CanConvertToDtoFrom(Type originalType);

		Type GetDtoTypeFrom(Type originalType);

		object ToDto(object originalObject, Type originalType, DataContext context);

		object FromDto(object dtoObject, Type originalTargetType, DataContext context);
	}
}
