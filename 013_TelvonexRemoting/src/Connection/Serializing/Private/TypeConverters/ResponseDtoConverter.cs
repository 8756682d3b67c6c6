/*
 * Converts a Response to a ResponseDto by writing its request Id as a string. On the way back it
 * rebuilds the Id and retypes the value using the response type registered for that request.
 */
using System;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters
{
    internal class ResponseDtoConverter : IDtoConverter
    {
        private readonly ISerializer serializer;
        private readonly IResponseTypeInformation responseTypeInformation;

        public ResponseDtoConverter(ISerializer serializer, IResponseTypeInformation responseTypeInformation)
        {
            this.serializer = serializer;
            this.responseTypeInformation = responseTypeInformation;
        }

        public Type TryGetDtoType(Type originalType)
        {
            if (originalType == typeof (Response))
                return typeof (ResponseDto);

            return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            var response = (Response) originalObject;

            // FromDto rebuilds the Id from this string with new Id(string).
            var id = response.RequestId.ToString();
            var responseValue = response.Value;

            return new ResponseDto(id, responseValue);
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            var response = (ResponseDto) dtoObject;

            var id = new Id(response.Id);
            var responseValue = response.Value;

            // The raw value is recast only when a response type is known for this Id. Otherwise
            // the Response carries a null value and the received payload is dropped.
            var responseType = responseTypeInformation.TryGetResponseType(id);
            if (responseType != null)
            {
                responseValue = serializer.RecastObject(responseType, responseValue, context);
                return new Response(id, responseValue);
            }

            return new Response(id, null);
        }
    }
}
