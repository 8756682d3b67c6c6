using System.Threading.Tasks;

namespace Telvonex.Core.Threading
{
    /// <summary>Handed to each iteration of a <see cref="Sequence"/> loop: ends the loop after the running iterations.</summary>
    public interface ISequenceControl
    {
        Task BreakAsync();
    }
}
