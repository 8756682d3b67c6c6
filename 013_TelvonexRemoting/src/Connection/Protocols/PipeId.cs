/*
 * Gives pipe identifiers their own type, built from text like any Id.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Connection.Protocols
{
	internal class PipeId : Id
	{
		public PipeId(string idText = null) : base(idText)
		{
		}
	}
}
