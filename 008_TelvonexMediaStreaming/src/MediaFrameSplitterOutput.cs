/*
 * Bundles the per-output state of a frame splitter: the write filter frames go to, an optional
 * started callback, the next read position and an optional pre-roll position. The constructor
 * enforces that pre-roll, when present, is not below the read position. The read position is kept
 * in a Synchronized<uint> wrapper so it can change after construction. Cancel signals a token
 * source supplied by the caller.
 */
namespace Telvonex.MediaStreaming
{
    using System;
    using System.Threading;

    using Telvonex.Core.Text;

    using static Telvonex.Core.Contracts.Parameter;

    internal class MediaFrameSplitterOutput
    {
        public MediaFrameSplitterOutput(
            IWriteFilter<MediaFrame> output,
            Action startedCallback,
            uint nextReadPosition,
            uint? preRollBeforePosition,
            CancellationTokenSource cancellationTokenSource)
        {
            RequiresNotNull(output);
            // With nextReadPosition 10, a preRollBeforePosition of 12 passes, while 8 fails.
            Requires(
                !preRollBeforePosition.HasValue || nextReadPosition <= preRollBeforePosition.Value,
                Txt.I($"nextReadPosition: {nextReadPosition}, preRollBeforePosition: {preRollBeforePosition}"));
            RequiresNotNull(cancellationTokenSource);

            this.Output = output;
            // Not checked for null, unlike output and the token source.
            this.StartedCallback = startedCallback;
            this.NextReadPosition = nextReadPosition;
            this.PreRollBeforePosition = preRollBeforePosition;
            this.cancellationTokenSource = cancellationTokenSource;
        }

        public IWriteFilter<MediaFrame> Output { get; }

        public Action StartedCallback { get; }

        public uint NextReadPosition
        {
            get => this.nextReadPosition.Value;
            set => this.nextReadPosition.Value = value;
        }

        public uint? PreRollBeforePosition { get; }

        /// <summary>
        /// The token source comes from the caller, so anyone else holding it or its token also sees
        /// the cancellation.
        /// </summary>
        public void Cancel()
        {
            this.cancellationTokenSource.Cancel();
        }

        private readonly CancellationTokenSource cancellationTokenSource;

        private readonly Synchronized<uint> nextReadPosition = new Synchronized<uint>();
    }
}
