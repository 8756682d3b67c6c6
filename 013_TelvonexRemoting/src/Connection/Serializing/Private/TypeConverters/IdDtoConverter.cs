/*
 * Sends every Id subtype as its ToString text and rebuilds it by calling the target type's
 * constructor with that text. Null passes through as null in both directions.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
   internal class IdDtoConverter : IDtoConverter
   {
      public Type? TryGetDtoType(Type originalType)
      {
         if (typeof(Id).IsAssignableFrom(originalType))
         {
            return typeof(string);
         }

         return null;
      }

      public object? ToDto(object? originalObject, Type originalType, DataContext context)
      {
         if (originalObject == null)
         {
            return null;
         }

         return originalObject.ToString();
      }

      public object? FromDto(object? dtoObject, Type originalType, DataContext context)
      {
         string? text = (string?)dtoObject;
         if (text == null)
         {
            return null;
         }

         // originalType needs a public constructor that accepts a single string, as TaskId's does;
         // the round trip relies on ToString and that constructor agreeing.
         var     instance = Activator.CreateInstance(originalType, text);
         return instance;
      }
   }
}
