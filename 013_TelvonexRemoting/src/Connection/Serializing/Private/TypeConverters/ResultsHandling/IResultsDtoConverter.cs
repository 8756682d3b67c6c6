using Telvonex.Remoting.Plugins;

namespace Telvonex.Remoting.Connection.Serializing.Private.TypeConverters.ResultsHandling
{
    /// <summary>
    /// Converts IResults&lt;T&gt; parameters to and from their DTO (an id and the owner's id).
    /// </summary>
    internal interface IResultsDtoConverter : IDtoConverter
    {
    }
}
