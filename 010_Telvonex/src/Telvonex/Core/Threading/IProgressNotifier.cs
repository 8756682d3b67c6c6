using System;

namespace Telvonex.Core.Threading
{
    /// <summary>The side of a <see cref="Progress{T}"/> that tells of each reported value.</summary>
    public interface IProgressNotifier<T>
    {
        event EventHandler<EventArgs<T>> NewProgress;
    }
}
