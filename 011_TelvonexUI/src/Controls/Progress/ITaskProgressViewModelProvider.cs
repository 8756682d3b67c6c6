using System;
using System.Linq;
using System.Threading;

namespace Telvonex.UI.Controls.Progress
{
    /// <summary>
    /// This model provides a specalized (non-manual) way to load a view-model for the
    /// task-progress dialog window (ITaskProgressDialogViewModel) by facilitating support to intercept and insert
    /// operations on the cancellation token used by <see cref="ITaskProgressService"/>
    /// </summary>
    public interface ITaskProgressViewModelProvider
    {
        /// <summary>
        /// Invokes the provider to load a new view-model dependent on the supplied <paramref name="cts"/>. This enables
        /// the provider to either wrap the token, or to replace it altogether. The actual token used is supposed to be made
        /// available from the returned view-model. If token is replace, it tokens source be updated from the <paramref name="cts"/>
        /// (by linking the new token with the old/supplied token).
        /// </summary>
        /// <param name="cts">The token passed in from Calling api, to which any new view-model must be bound (if they doing provide access via wrapping)
        /// to its referenced Token or the Token of the new view-model</param>
        ITaskProgressDialogViewModel Provide(CancellationTokenSource cts);
    }
}
