/*
 * Converts Data values to and from DataDto. The DTO carries a type only when the value alone
 * cannot give it: when the object is null, or when the object's runtime type differs from the
 * declared Data.Type. On the way back the value is recast by the serializer to that type, or to
 * the value's own runtime type when no type was sent.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
   internal class DataDtoConverter : IDtoConverter
   {
      private readonly ISerializer serializer;

      public DataDtoConverter(ISerializer serializer)
      {
         this.serializer   = serializer;
      }

      public Type? TryGetDtoType(Type originalType)
      {
         if (originalType == typeof(Data))
         {
            return typeof(DataDto);
         }

         return null;
      }

      public object? ToDto(object? originalObject, Type originalType, DataContext context)
      {
         if (originalObject == null)
         {
            return null;
         }

         var data  = (Data)originalObject;
         // Example: Data declared as object holding a string sends string as the type, while Data
         // declared as string holding a string sends no type.
         Type? objectType = null;
         if (data.Object != null)
         {
            if (data.Object.GetType() != data.Type)
            {
               objectType = data.Object.GetType();
            }
         }
         else
         {
            objectType = data.Type;
         }

         object?  value = data.Object;

         return new DataDto(objectType, value);
     }

      public object? FromDto(object? dtoObject, Type originalType, DataContext context)
      {
         if (dtoObject == null)
         {
            return null;
         }

         var dto  = (DataDto)dtoObject;
         Type objectType = dto.Type!;
         object?  value = dto.Value;
         // A null type means the sender found the runtime type sufficient, so the value itself
         // supplies it.
         if(objectType == null)
         {
             objectType = value!.GetType();
         }

         value = this.serializer.RecastObject(objectType, value, context);

         return Data.From(objectType, value);
      }
   }
}
