using System;

namespace Telvonex.Core.Threading
{
    /// <summary>The side of a <see cref="Progress{T}"/> that reports progress.</summary>
    public interface IProgressProducer<in T> : IProgress<T>
    {
    }
}
