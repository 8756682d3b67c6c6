/*
 * Distinct Id type that passes its optional text to the Id base.
 */
using Telvonex.Remoting.Common;

namespace Telvonex.Remoting.Private.Serializing.Private.TypeConverters.ResultsHandling
{
	internal class ResultId : Id
	{
		public ResultId(string idText = null) : base(idText) { }
	}
}
