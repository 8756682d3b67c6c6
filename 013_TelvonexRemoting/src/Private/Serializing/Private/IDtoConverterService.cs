/*
 * Maps types to DTO types and converts objects to DTOs and back, and CanConvertToDtoFrom reports
 * whether a type has a DTO form.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Private.Serializing.Private 
{
    interface IDtoConverterService
    {
        bool CanConvertToDtoFrom(Type originalType);
        Type GetDtoTypeFrom(Type originalType);

        object ToDto(object originalObject, Type originalType, DataContext context);
        object FromDto(object dtoObject, Type originalTargetType, DataContext context); 
    }
}
