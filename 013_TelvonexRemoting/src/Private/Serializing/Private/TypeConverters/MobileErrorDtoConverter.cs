/*
 * Converts a MobileError into a MobileErrorDto that carries only its Value; it claims that exact
 * type alone.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters
{
	internal class MobileErrorDtoConverter : IDtoConverter
	{
		public Type TryGetDtoType(Type originalType)
		{
			if (originalType == typeof(MobileError))
				return typeof(MobileErrorDto);

			return null;
		}

		public object ToDto(object originalObject, Type originalType, DataContext context)
		{
			var mobileError = (MobileError)originalObject;
			return new MobileErrorDto(mobileError.Value);
		}

		public object FromDto(object dtoObject, Type originalType, DataContext context)
		{
			// Only the outgoing direction exists: turning a DTO back into a MobileError always
			// throws NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
