namespace Telvonex.Core
{
    using global::System.Threading;
    using global::System.Threading.Tasks;

    /// <summary>Results handed on one by one, in the order they are posted.</summary>
    public interface IResults<in T>
    {
        /// <summary>Number of result handlers waiting in the chain.</summary>
        long TaskChainLength { get; }

        void Post(T result);

        /// <summary>Completes when every result posted so far has been handled.</summary>
        Task WhenPostedAsync(CancellationToken ct = default);
    }
}
