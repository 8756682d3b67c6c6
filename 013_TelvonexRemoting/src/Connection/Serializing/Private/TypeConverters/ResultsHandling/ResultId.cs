/*
 * Distinct identifier type for registered results, passing optional text to the base Id
 * constructor.
 */
using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
    internal class ResultId : Telvonex.Remoting.Common.Id
    {
        public ResultId(string idText = null) : base(idText) { }
    }
}
