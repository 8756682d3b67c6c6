namespace Telvonex.Core.Threading
{
    /// <summary>A <see cref="Progress{T}"/> seen as a channel of partial results: produced on one side, notified on the other.</summary>
    public interface IPartialResult<T> : IProgressProducer<T>, IProgressNotifier<T>
    {
    }
}
