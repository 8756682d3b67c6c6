/*
 * Declares a factory that builds an object for a given interface type.
 */
namespace Telvonex.Remoting.Private.ClientSide.Private
{
	using System;

	internal interface IClientProxy
	{
		object Create(Type interfaceType);
	}
}
