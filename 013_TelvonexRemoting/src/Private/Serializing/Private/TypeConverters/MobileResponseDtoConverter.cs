/*
 * Converts a MobileResponse into a MobileResponseDto that carries only its Value; it claims that
 * exact type alone.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;
using Telvonex.Remoting.Private.Common;
using Telvonex.Remoting.Private.Serializing.Dtos;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters
{
	internal class MobileResponseDtoConverter : IDtoConverter
	{
		public Type TryGetDtoType(Type originalType)
		{
			if (originalType == typeof(MobileResponse))
				return typeof(MobileResponseDto);

			return null;
		}

		public object ToDto(object originalObject, Type originalType, DataContext context)
		{
			var mobileResponse = (MobileResponse)originalObject;
			return new MobileResponseDto(mobileResponse.Value);
		}

		public object FromDto(object dtoObject, Type originalType, DataContext context)
		{
			// Only the outgoing direction exists: turning a DTO back into a MobileResponse always
			// throws NotSupportedException.
			throw new NotSupportedException();
		}
	}
}
