namespace Telvonex.Core
{
    using Telvonex.Core.Contracts;
    using System;
    using global::System.Threading;
    using global::System.Threading.Tasks;

    public class ResultsUI<T> : IResults<T>
    {
        public static readonly ResultsUI<T> None = new ResultsUI<T>((_) => { });

        readonly SynchronizationContext context;
        readonly Results<T> results;

		public long TaskChainLength { get; }


		/// <summary>Delegate is meant to be UI-bound i.e. the delegate runs in the UI/calling thread.</summary>
		public ResultsUI(Action<T> resultAction)
        {
            // The context is captured when the constructor runs, so the object must be created on
            // the UI thread for handlers to run there.
            this.context = SynchronizationContext.Current;

            Action<T> actFn = resultAction;

            // Send blocks the chain's worker thread until the UI thread has run the handler, which
            // keeps results in order. If the UI thread is waiting on this chain, neither can move
            // on.
            if (context != null)							// If original context is non-null use it
                actFn = result =>							// Defer any UI manipulation back to main thread
                    context.Send(
                        r => resultAction((T)r),
                        result);


            this.results = new Results<T>(actFn);
        }

        public void Post(T result)
        {
            results.Post(result);
        }
        public Task WhenPostedAsync(CancellationToken ct = default)
        {
            return results.WhenPostedAsync(ct);
        }
    }
}
