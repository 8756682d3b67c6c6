/*
 * Maps a request Id to the Type of its response.
 */
using Telvonex.Remoting.Common;
using System;

namespace Telvonex.Remoting.Connection.Serializing
{
	internal interface IResponseTypeInformation
	{
		Type TryGetResponseType(Id requestId);
	}
}
