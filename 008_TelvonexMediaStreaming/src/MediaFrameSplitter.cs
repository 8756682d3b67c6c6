/*
 * Buffers one stream of media frames and lets several outputs read it independently, each from its
 * own position. Write keeps MediaType and VideoInfo frames apart as initialization frames. It
 * appends every other frame to the frame buffer, then cancels outputs that lag too far behind and
 * drops frames that no output still needs. AttachOutputAsync registers an output and waits until
 * the first ordinary frame has been written. It then hands the output to the output service, which
 * pulls frames back through GetFrame and GetNextPosition. Start must come before Write; one
 * ReaderWriterLockSlim guards the frame buffer, and a SignalBarrier wakes readers that are waiting
 * for new frames.
 */
namespace Telvonex.MediaStreaming
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Telvonex.Core.Contracts;
    using Telvonex.Core.Logging;
    using Telvonex.Core.Text;
    using Telvonex.Core.Threading;

    using static Telvonex.Core.Contracts.Parameter;

    /// <summary>
    ///     Splits multiple outputs from a single <see cref="MediaFrame" /> input.
    /// </summary>
    /// <remarks>
    ///     The <b>MediaFrameSplitter</b> buffers media frames for output according to the
    ///     maximum number of frames in the buffer. This is the number of video frames.
    ///     Number of audio, metadata and VCA frames may vary. Memory buffer is configurable as
    ///     well.
    /// </remarks>
    public class MediaFrameSplitter : ISplitterOutputFrameProvider,
        IMediaFrameSplitter
    {
        /// <summary>
        /// Default cap on how many frames an output may lag behind the newest frame before it is
        /// cancelled.
        /// </summary>
        internal const int DefaultNumberOfFramesLimit = 1000;

        /// <summary>
        /// An output with at most this many frames left to read is never treated as overflowed,
        /// whatever their memory size.
        /// </summary>
        internal const int MinimumFramesBeforeBufferOverflowCheck = 4;

        /// <summary>
        /// Default limit on the bytes an output may lag behind: 10 × 1024 × 1024 = 10485760 bytes.
        /// </summary>
        private const ulong DefaultMemorySizeLimit = 10UL * 1024 * 1024;

        private readonly ILog log = Log.Create();

        private readonly List<MediaFrameSplitterOutput> splitterOutputs =
            new List<MediaFrameSplitterOutput>();

        /// <summary>
        /// Holds at most one frame per initialization format; the output service receives these
        /// values for every attached output.
        /// </summary>
        private readonly Dictionary<MajorFormat, MediaFrame> initializationFrames =
            new Dictionary<MajorFormat, MediaFrame>();

        /// <summary>
        /// Set on the first ordinary Write so that AttachOutputAsync never starts an output before
        /// the MediaType frame exists; nothing in this class resets it.
        /// </summary>
        private readonly AsyncManualResetEvent initializationFramesAvailable = new AsyncManualResetEvent();

        private readonly Synchronized<bool> started = new Synchronized<bool>(false);

        /// <summary>
        /// Linked into every attached output's token; Stop cancels it and puts a new one in its
        /// place, so all current outputs end together.
        /// </summary>
        private readonly Synchronized<CancellationTokenSource> commonCancellationSource =
            new Synchronized<CancellationTokenSource>();

        /// <summary>
        /// Guards the frame buffer; every acquisition gives up after DeadlockDetectionTimeout and
        /// throws.
        /// </summary>
        private readonly ReaderWriterLockSlim mediaFramesLock = new ReaderWriterLockSlim();

        /// <summary>
        /// Signalled on every added frame so that GetFrame callers blocked on a missing position
        /// retry; at most 100 internal events may exist at once.
        /// </summary>
        private readonly SignalBarrier frameAvailableBarrier = new SignalBarrier(maxNumberInternalEvents: 100);

        /// <summary>
        /// Whether the MediaType frame describes a video stream; this value is passed on to the
        /// output service.
        /// </summary>
        private readonly Synchronized<bool> isExpectingVideoFrames = new Synchronized<bool>(false);

        /// <summary>
        /// Becomes true at the first video frame, which must be a sync point; from then on GetFrame
        /// treats a long silence as an error.
        /// </summary>
        private readonly Synchronized<bool> isVideoReceived = new Synchronized<bool>(false);

        private readonly int numberOfFramesLimit;

        private readonly ulong memorySizeLimit;

        private readonly IFrameBuffer frameBuffer;

        private readonly ISplitterOutputService splitterOutputService;

        private readonly ITelvonexMediaTypeService telvonexMediaTypeService;

        private bool disposed;

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediaFrameSplitter" /> class
        ///     for buffering frames.
        /// </summary>
        /// <param name="numberOfFramesLimit">buffer frame size. Default 1000. Optional.</param>
        /// <param name="memorySizeLimit">the memory buffer size in bytes. Optional.</param>
        public MediaFrameSplitter(
            int numberOfFramesLimit = DefaultNumberOfFramesLimit,
            ulong memorySizeLimit = DefaultMemorySizeLimit)
            : this(
                TypeResolver.Resolve<IFrameBuffer>(),
                TypeResolver.Resolve<ISplitterOutputService>(),
                TypeResolver.Resolve<ITelvonexMediaTypeService>(),
                numberOfFramesLimit,
                memorySizeLimit)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="MediaFrameSplitter" /> class
        ///     for buffering frames.
        /// </summary>
        /// <param name="frameBuffer">An initialized <see cref="IFrameBuffer" /> for LRU style frame buffering.</param>
        /// <param name="splitterOutputService"> The output service for handling read offset and frame write to destination.</param>
        /// <param name="telvonexMediaTypeService">The media type service for deserialising MediaType json.</param>
        /// <param name="numberOfFramesLimit">buffer frame size.</param>
        /// <param name="memorySizeLimit">the memory buffer size in bytes.</param>
        internal MediaFrameSplitter(
            IFrameBuffer frameBuffer,
            ISplitterOutputService splitterOutputService,
            ITelvonexMediaTypeService telvonexMediaTypeService,
            int numberOfFramesLimit,
            ulong memorySizeLimit)
        {
            this.frameBuffer = frameBuffer;
            this.splitterOutputService = splitterOutputService;
            this.telvonexMediaTypeService = telvonexMediaTypeService;
            this.numberOfFramesLimit = numberOfFramesLimit;
            this.memorySizeLimit = memorySizeLimit;

            // Created here so that AttachOutputAsync can link to it before Stop has ever run.
            this.commonCancellationSource.Value = new CancellationTokenSource();

            this.log.Debug(
                $"Creating instance, numberOfFramesLimit: {numberOfFramesLimit}, memorySizeLimit: {DataSize.GetByteSizeText(memorySizeLimit)}");
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc />
        public void Start()
        {
            this.log.Debug("Start");

            // Reset so that a restarted stream again needs its first video frame to be a sync
            // point; stored initialization frames are kept, so writing the same format again after
            // a restart throws.
            this.isExpectingVideoFrames.Value = false;
            this.isVideoReceived.Value = false;
            this.started.Value = true;
        }

        /// <inheritdoc />
        public void Stop()
        {
            this.log.Debug("Stop");

            this.started.Value = false;

            CancellationTokenSource cancellationTokenSource = this.commonCancellationSource.Value;

            // This will cancel the ct members in AttachOutputAsync within the RunInWriteLock function, and make that function finnish:
            cancellationTokenSource.Cancel();

            // After this, mediaFramesLock is safe to be disposed, since all calls to it is within fully cancelled (and finnished) AttachOutputAsync-tasks upon splitter dispose

            cancellationTokenSource.Dispose();
            // A fresh source, so outputs attached after Stop are not cancelled at once.
            this.commonCancellationSource.Value = new CancellationTokenSource();
        }

        /// <inheritdoc />
        public void Write(MediaFrame mediaItem)
        {
            // Fails through the asserter unless Start has run and Stop has not run since.
            this.AssertStart();

            this.log.Trace("Write {0}", mediaItem);

            // Initialization frames are never buffered, and each format may arrive only once; a
            // second frame of the same format throws.
            if (IsInitializationFrame(mediaItem))
            {
                if (this.initializationFrames.ContainsKey(mediaItem.MajorFormat))
                {
                    throw new MediaException(
                        "The major format, {0}, of this frame is already added.",
                        MajorFormatDescription.GetDescription(mediaItem.MajorFormat));
                }

                this.initializationFrames.Add(mediaItem.MajorFormat, mediaItem);

                return;
            }

            // Checked before the MediaType test, so a first video frame that is not a sync point
            // throws even when no MediaType frame has arrived.
            CheckFirstVideoFrameIsSyncPoint(mediaItem);

            // Any ordinary frame written before the MediaType frame is rejected.
            if (!this.initializationFrames.TryGetValue(MajorFormat.MediaType, out MediaFrame mediaTypeFrame))
            {
                throw new MediaException("No MediaType frame received.");
            }

            // Recomputed on every ordinary write; setting the event releases the outputs waiting
            // in AttachOutputAsync.
            this.isExpectingVideoFrames.Value = this.ContainsVideo(mediaTypeFrame);
            this.initializationFramesAvailable.Set();

            // Only one thread can hold the upgradeable read lock, so concurrent Write calls run
            // one after another, while readers still get in between the steps, and AddFrame and
            // DiscardPrecedingGops may take the write lock inside it.
            this.RunInUpgradeableReadLock(
                () =>
                    {
                        this.AddFrame(mediaItem);
                        // Checked after adding, so the new frame counts toward each output's lag.
                        this.CancelAnyOverflowedSplitterOutputs();
                        // The frame buffer works out, from the read positions of the outputs still
                        // listed, how many leading frames can go.
                        this.CleanupFrameBuffer();
                    });
        }

        /// <inheritdoc />
        public Task AttachOutputAsync(
            IWriteFilter<MediaFrame> output,
            Action startedCallback,
            CancellationToken ct)
            => this.AttachOutputAsync(output, doIncludePreRollFrames: true, startedCallback: startedCallback, ct: ct);

        /// <inheritdoc />
        public async Task AttachOutputAsync(
            IWriteFilter<MediaFrame> output,
            bool doIncludePreRollFrames,
            Action startedCallback,
            CancellationToken ct)
        {
            RequiresNotNull(output);

            this.log.Debug($"Attach output, include pre-roll frames: {doIncludePreRollFrames}");

            // Cancelled when either the caller's token or Stop fires; disposed when this method
            // returns.
            using (CancellationTokenSource linkedTokenSource =
                CancellationTokenSource.CreateLinkedTokenSource(ct, this.commonCancellationSource.Value.Token))
            {
                MediaFrameSplitterOutput splitterOutput = null;

                // The positions are chosen under the write lock, so no frame is added or removed
                // between picking them and registering the output.
                this.RunInWriteLock(
                    () =>
                        {
                            // With pre-roll the output starts at the start of the last GOP and
                            // records the position of the last video frame; without it, reading
                            // starts at the next frame to be added and the pre-roll position is
                            // null.
                            splitterOutput = new MediaFrameSplitterOutput(
                                output,
                                startedCallback,
                                this.GetFirstReadPosition(doIncludePreRollFrames),
                                this.GetPreRollBeforePosition(doIncludePreRollFrames),
                                linkedTokenSource);
                            this.log.Debug($"First read position: {splitterOutput.NextReadPosition}, " +
                                           $"pre-roll before position: {splitterOutput.PreRollBeforePosition}");

                            this.AddOutput(splitterOutput);
                        });

                CancellationToken innerToken = linkedTokenSource.Token;

                try
                {
                    // Blocks until the first ordinary frame has been written, by which point the
                    // MediaType frame is known to be present.
                    await this.initializationFramesAvailable.WaitAsync(innerToken);

                    // On cancellation the output is removed at once and the barrier is signalled,
                    // so a GetFrame call blocked for this output wakes and sees the cancelled
                    // token.
                    using (innerToken.Register(() => this.HandleOutputCancellation(splitterOutput)))
                    {
                        // The output service drives the reading, calling back into GetFrame and
                        // GetNextPosition on this instance.
                        await this.splitterOutputService.RunAsync(
                            splitterOutput,
                            this.initializationFrames.Values,
                            this,
                            this.isExpectingVideoFrames.Value,
                            innerToken);
                    }
                }
                finally
                {
                    // Runs however RunAsync ends; List.Remove of an output that is already removed
                    // just returns false.
                    this.RemoveOutput(splitterOutput);
                    this.log.Debug("Attach output task ended");
                }
            }
        }

        /// <inheritdoc />
        public MediaFrame GetFrame(uint position, CancellationToken ct)
        {
            this.log.Trace($"GetFrame {position}");

            // Loops until the frame at the position is buffered, the token is cancelled, or the
            // video timeout throws.
            while (true)
            {
                if (ct.IsCancellationRequested)
                {
                    this.log.Debug("Cancellation is requested");
                    ct.ThrowIfCancellationRequested();
                }

                // A null result means the position has not been added yet.
                MediaFrame mediaFrame = this.RunInReadLock(() => this.frameBuffer.TryGetFrame(position));

                if (mediaFrame != null)
                {
                    return mediaFrame;
                }

                // A signal only means some frame was added, not this one, so the loop checks the
                // buffer again.
                bool gotSignal = this.frameAvailableBarrier.WaitForNextSignal(FrameBarrierWaitTime);

                if (!gotSignal)
                {
                    // Once video has started, a further minute with no signal throws, 70 seconds
                    // in all since the last signal; before the first video frame the loop keeps
                    // waiting in 10-second steps.
                    if (!ct.IsCancellationRequested
                        && this.isVideoReceived.Value
                        && !this.frameAvailableBarrier.WaitForNextSignal(VideoTimeout))
                    {
                        throw new MediaException("Timed out while waiting for next Video Frame.");
                    }

                    this.log.Debug($"No signal received within {FrameBarrierWaitTime}");
                }
            }
        }

        /// <inheritdoc />
        public uint GetNextPosition(uint previousPosition)
            => this.RunInReadLock(() => this.frameBuffer.GetNextPosition(previousPosition));

        /// <summary>Releases unmanaged and managed resources.</summary>
        /// <param name="disposing">Set true if called by user code else, false.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Later calls do nothing.
            if (this.disposed)
            {
                return;
            }

            if (disposing)
            {
                this.log.Debug("Disposing");

                this.commonCancellationSource.Value.Dispose();
                this.mediaFramesLock.Dispose();
                this.frameAvailableBarrier.Dispose();
            }

            this.disposed = true;
        }

        private T RunInReadLock<T>(Func<T> func)
        {
            // If the lock is not taken within 30 seconds, ThrowIfNotAcquired throws before the
            // try, so no exit is tried on a lock that was never held.
            ThrowIfNotAcquired(this.mediaFramesLock.TryEnterReadLock(DeadlockDetectionTimeout));

            try
            {
                return func();
            }
            finally
            {
                this.mediaFramesLock.ExitReadLock();
            }
        }

        /// <summary>
        /// The caller may take the write lock inside the action, which upgrades this read lock.
        /// </summary>
        private void RunInUpgradeableReadLock(Action action)
        {
            ThrowIfNotAcquired(this.mediaFramesLock.TryEnterUpgradeableReadLock(DeadlockDetectionTimeout));

            try
            {
                action();
            }
            finally
            {
                this.mediaFramesLock.ExitUpgradeableReadLock();
            }
        }

        private void RunInWriteLock(Action action)
        {
            ThrowIfNotAcquired(this.mediaFramesLock.TryEnterWriteLock(DeadlockDetectionTimeout));

            try
            {
                action();
            }
            finally
            {
                this.mediaFramesLock.ExitWriteLock();
            }
        }

        private static void ThrowIfNotAcquired(bool isAcquired)
        {
            if (!isAcquired)
            {
                throw new MediaException("Timeout when trying to enter lock.");
            }
        }

        private void AddFrame(MediaFrame frame)
        {
            this.RunInWriteLock(() => this.frameBuffer.AddFrame(frame));

            // End of stream sets a persistent signal, so every later wait returns true at once and
            // readers never block again.
            if (frame.MajorFormat == MajorFormat.EndOfStream)
            {
                this.frameAvailableBarrier.PersistentSignal();
            }
            else
            {
                this.frameAvailableBarrier.Signal();
            }
        }

        private void DiscardPrecedingGops(IEnumerable<uint> positions)
        {
            // The frame buffer decides from every read position how many leading frames no output
            // needs.
            uint numberOfFramesToRemove = this.frameBuffer.GetNumberOfFramesToRemove(positions);

            if (numberOfFramesToRemove > 0) // Avoid instantiating runInWriteLock if possible
            {
                this.RunInWriteLock(
                        () => this.frameBuffer.RemoveFrames(numberOfFramesToRemove));
            }
        }

        /// <summary>
        /// Marks where pre-roll ends for the output; null when pre-roll is not wanted.
        /// </summary>
        private uint? GetPreRollBeforePosition(bool doIncludePreRollFrames)
        {
            if (doIncludePreRollFrames)
            {
                uint? positionOfLastVideoFrame = this.frameBuffer.GetPositionOfLastVideoFrame();

                // If the buffer has no video frames, we will let the indefinite wait for video frames in GetFrame take care of the
                // case that video frames are enabled later:
                return positionOfLastVideoFrame ?? this.frameBuffer.GetNextAddPosition();
            }

            return null;
        }

        /// <summary>
        /// With pre-roll, reading starts at a GOP start, so the output's first video frame can be
        /// decoded.
        /// </summary>
        private uint GetFirstReadPosition(bool doIncludePreRollFrames)
        {
            if (doIncludePreRollFrames)
            {
                return this.frameBuffer.GetStartPositionOfLastGop();
            }

            return this.frameBuffer.GetNextAddPosition();
        }

        private bool ContainsVideo(MediaFrame mediaTypeFrame)
        {
            // The media types are parsed from the MediaType frame on every ordinary write.
            IReadOnlyList<TelvonexMediaType> telvonexMediaTypes = this.telvonexMediaTypeService.GetMediaTypes(mediaTypeFrame);

            TelvonexMediaType videoType = this.telvonexMediaTypeService.TryGetVideoType(telvonexMediaTypes);

            return videoType != null;
        }

        private void CheckFirstVideoFrameIsSyncPoint(MediaFrame mediaFrame)
        {
            if (this.IsFirstVideoFrame(mediaFrame))
            {
                if (mediaFrame.IsSyncPoint)
                {
                    this.isVideoReceived.Value = true;
                }
                else
                {
                    throw new MediaException("First video frame must be a sync point: {0}", mediaFrame);
                }
            }
        }

        private bool IsFirstVideoFrame(MediaFrame mediaFrame)
            => mediaFrame.MajorFormat == MajorFormat.Video && !this.isVideoReceived.Value;

        private void AssertStart()
        {
            Asserter.Requires(this.started.Value);
        }

        private void HandleOutputCancellation(MediaFrameSplitterOutput splitterOutput)
        {
            this.log.Debug("Output cancellation requested");

            this.RemoveOutput(splitterOutput);

            this.log.Debug("Signal barrier");

            // Just in case any is waiting for us. Since the clean up is triggered by a Signal.
            // The worst senario is that we clean up too often!
            this.frameAvailableBarrier.Signal();
        }

        private void CleanupFrameBuffer()
        {
            // A snapshot of every listed output's next read position; with no outputs attached,
            // nothing is discarded here.
            var positions = this.GetSplitterOutputs().Select(output => output.NextReadPosition).ToList();

            if (positions.Any())
            {
                this.DiscardPrecedingGops(positions);
            }
        }

        private static bool IsInitializationFrame(MediaFrame mediaFrame)
            => mediaFrame.MajorFormat == MajorFormat.MediaType || mediaFrame.MajorFormat == MajorFormat.VideoInfo;

        /// <summary>
        /// Example with the defaults: 1001 frames left from the read position is more than 1000, so
        /// the output overflows; with 4 or fewer frames it never does, even above the memory limit.
        /// </summary>
        private bool IsBufferOverflow(uint nextReadPosition)
        {
            uint numberOfFramesFromPosition = this.frameBuffer.GetNumberOfFramesFromPosition(nextReadPosition);

            if (numberOfFramesFromPosition <= MinimumFramesBeforeBufferOverflowCheck)
            {
                return false;
            }

            if (numberOfFramesFromPosition > this.numberOfFramesLimit)
            {
                this.log.Debug(
                    "Maximum number of frames {0} reached",
                    this.numberOfFramesLimit);

                return true;
            }

            // The memory test runs only when the frame count is within the limit.
            ulong bufferSize = this.frameBuffer.GetBufferSize(nextReadPosition);

            if (bufferSize > this.memorySizeLimit)
            {
                this.log.Debug(
                    "Memory size: {0} is above limit: {1}, remaining frames: {2}",
                    bufferSize,
                    this.memorySizeLimit,
                    numberOfFramesFromPosition);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Outputs are only cancelled here; they leave the list through the cancellation callback
        /// or the finally block in AttachOutputAsync.
        /// </summary>
        private void CancelAnyOverflowedSplitterOutputs()
        {
            var overflowedOutputs =
                this.GetSplitterOutputs().Where(output => this.IsBufferOverflow(output.NextReadPosition)).ToList();

            foreach (MediaFrameSplitterOutput overflowedOutput in overflowedOutputs)
            {
                this.log.Info("Canceling splitter output because of buffer overflow");

                overflowedOutput.Cancel();
            }
        }

        /// <summary>
        /// Returns a copy, so callers can iterate while other threads add or remove outputs.
        /// </summary>
        private IReadOnlyList<MediaFrameSplitterOutput> GetSplitterOutputs()
        {
            lock (this.splitterOutputs)
            {
                return this.splitterOutputs.ToArray();
            }
        }

        private void AddOutput(MediaFrameSplitterOutput splitterOutput)
        {
            lock (this.splitterOutputs)
            {
                this.splitterOutputs.Add(splitterOutput);
            }
        }

        private void RemoveOutput(MediaFrameSplitterOutput splitterOutput)
        {
            lock (this.splitterOutputs)
            {
                this.splitterOutputs.Remove(splitterOutput);
            }
        }

        /// <summary>
        /// Length of each wait step in GetFrame.
        /// </summary>
        private static readonly TimeSpan FrameBarrierWaitTime = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Extra wait allowed once video has started before GetFrame throws.
        /// </summary>
        private static readonly TimeSpan VideoTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Limit for acquiring mediaFramesLock in any mode.
        /// </summary>
        private static readonly TimeSpan DeadlockDetectionTimeout = TimeSpan.FromSeconds(30);
    }
}
