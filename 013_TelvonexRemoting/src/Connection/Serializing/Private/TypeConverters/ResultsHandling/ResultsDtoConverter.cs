/*
 * Converts IResults<T> values, and types implementing IResults<T>, to ResultsDto<T> and back. When
 * sending, ToDto creates a ResultId and registers the local results object with the client-side
 * service under the connection URI. Only that id and the local id go out. When receiving, FromDto
 * passes the id, the receiver's local id and the sender's id to the server-side service. That
 * service returns a proxy which sends posts back over the connection. GetInnerType and
 * Generic.Invoke connect the runtime element type to the generic helpers.
 */
using System;
using System.Linq;
using Telvonex.Core;
using Telvonex.Remoting.Common;
using Telvonex.Remoting.Connection.Common;
using Telvonex.Remoting.Connection.Serializing.Dtos;
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
    internal class ResultsDtoConverter : IResultsDtoConverter
    {
        private readonly IResultsClientSideService resultsClientSideService;
        private readonly IResultsServerSideService resultsServerSideService;

        public ResultsDtoConverter(IResultsClientSideService resultsClientSideService,
                                   IResultsServerSideService resultsServerSideService)
        {
            this.resultsClientSideService = resultsClientSideService;
            this.resultsServerSideService = resultsServerSideService;
        }

        public Type TryGetDtoType(Type originalType)
        {
            if (IsResultsType(originalType))
            {
                return ToResultsDtoType(originalType);
            }

            return null;
        }

        public object ToDto(object originalObject, Type originalType, DataContext context)
        {
            // Null passes through as null, and no registration is made.
            if (originalObject == null)
            {
                return null;
            }

            // GetInnerType gives the element type that picks the generic helper; for
            // IResults<int>, the helper runs as ToResultsDto<int>.
            var innerType = originalType.GetInnerType(); 
            return Generic.Invoke<object, DataContext, object>(this.ToResultsDto<object>, originalObject, context)
                .GenericType(innerType);
        }

        public object FromDto(object dtoObject, Type originalType, DataContext context)
        {
            // Null passes through as null, and no server-side proxy is created.
            if (dtoObject == null)
            {
                return null;
            }

            var innerType = originalType.GetInnerType();
            return Generic.Invoke<object, DataContext, object>(this.ToResults<object>, dtoObject, context)
                .GenericType(innerType);
        }

        private static bool IsResultsType(Type originalType)
        {
            // Accepts IResults<T> itself as well as any type implementing it, such as a class that
            // implements IResults<string>.
            return IsResultsInterface(originalType) || ImplementsIResults(originalType);
        }

        private static bool IsResultsInterface(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IResults<>);
        }

        private static bool ImplementsIResults(Type type)
        {
            // Scans every implemented interface for a construction of IResults<>.
            return type.GetInterfaces().FirstOrDefault(IsResultsInterface) != null;
        }

        private static Type ToResultsDtoType(Type resultsType)
        {
            // For IResults<int>, the DTO type becomes ResultsDto<int>.
            var innerType = resultsType.GetInnerType();
            return typeof(ResultsDto<>).MakeGenericType(innerType);
        }

        private object ToResultsDto<T>(object obj, DataContext dataContext)
        {
            var results = (IResults<T>)obj;
            // A new ResultId is made each time the object is serialized, and RegisterResults
            // throws if that id is already registered.
            var resultsId = new ResultId();
            var localId = dataContext.LocalId;
            var remoteUri = dataContext.ConnectionUri;

            this.resultsClientSideService.RegisterResults(results, resultsId, remoteUri);

            // Only the ids cross the connection; the results object itself stays local.
            var dto = new ResultsDto<T>(resultsId, localId);
            return dto;
        }

        private object ToResults<T>(object obj, DataContext dataContext)
        {
            var dto = (ResultsDto<T>)obj;
            var localId = dataContext.LocalId;
            var resultsId = dto.Id;
            // ClientId is the sender's LocalId written by ToResultsDto, and it becomes the remote
            // id that posts are addressed to.
            var remoteId = dto.ClientId;

            return this.resultsServerSideService.GetServerSideResults<T>(resultsId, localId, remoteId);
        }
    }
}
