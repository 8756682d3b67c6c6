/*
 * Sends Id and its subtypes as their string form and rebuilds them from that string on arrival.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters
{
	internal class IdDtoConverter : IDtoConverter
	{
		public Type TryGetDtoType(Type originalType)
		{
			if (typeof(Id).IsAssignableFrom(originalType))
				return typeof(string);

			return null;
		}

		public object ToDto(object originalObject, Type originalType, DataContext context)
		{
			if (originalObject == null)
				return null;

			return ((Id)originalObject).ToString();
		}

		public object FromDto(object dtoObject, Type originalType, DataContext context)
		{
			string parameterValue = (string)dtoObject;
			// Rebuilds the Id through a public constructor of originalType taking one string, so
			// each Id subtype needs such a constructor.
			return Activator.CreateInstance(originalType, parameterValue);
		}
	}
}
