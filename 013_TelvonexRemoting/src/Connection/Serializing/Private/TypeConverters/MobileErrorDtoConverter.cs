/*
 * Sends a MobileError as a MobileErrorDto holding its Value. The conversion is one-way, and
 * reading one back throws NotSupportedException.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
    internal class MobileErrorDtoConverter : IDtoConverter
    {
        public Type TryGetDtoType(Type originalType)
        {
            // Matches the exact type only, so subclasses of MobileError are not taken by this
            // converter.
            if (originalType == typeof(MobileError))
                return typeof(MobileErrorDto);

            return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            return new MobileErrorDto(((MobileError)originalObject).Value);
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            throw new NotSupportedException();
        }
    }
}
