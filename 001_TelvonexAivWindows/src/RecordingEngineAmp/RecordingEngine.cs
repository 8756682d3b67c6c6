/*
 * Records one session of camera streams into storage folders and reports on it as XML. StartAsync
 * builds a Session under the lock: one StorageWriter per storer, and one StreamRecorder per
 * streamer tied to the writer whose storer id it targets. Session.Start then runs every recorder
 * and a sampling loop on the thread pool. While the session runs, the loop records per-stream,
 * per-storage and system measures once per SampleInterval. StopAsync cancels these tasks, drains
 * the writers and turns the final counts and the sampled series into a Report. The folders that
 * opened are kept across sessions until CleanUpAsync deletes them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Telvonex.Aiv.RecordingEngineAmp.Storage;
using Telvonex.Aiv.RecordingEngineAmp.Streaming;
using Telvonex.Aiv.Windows.Facades;
using Telvonex.Core.Logging;

namespace Telvonex.Aiv.RecordingEngineAmp
{
    /// <summary>
    /// Records a session of camera streams into storage folders and measures it: each stream is
    /// pulled over RTSP tunnelled in HTTP and written as MP4 into its storer's folder; on stop the
    /// engine returns a monitor report of what was received, written and used.
    /// </summary>
    public class RecordingEngine
    {
        /// <summary>
        /// Error codes placed in report subjects: 211 when a stream gave no video frame, 213 when
        /// frames came but the stream later failed, and 220 when a storer's folder failed its write
        /// probe in Open.
        /// </summary>
        private const int NoStreamFromDevice = 211;
        private const int StreamBrokenOff = 213;
        private const int StorageNotWritable = 220;

        /// <summary>
        /// Guards session and writtenFolders. StartAsync, StopAsync and CleanUpAsync touch them
        /// only while holding it.
        /// </summary>
        private readonly object sync = new object();
        /// <summary>
        /// Holds only folders whose Open succeeded. It outlives each session, so CleanUpAsync
        /// removes the recordings of every earlier session too.
        /// </summary>
        private readonly List<string> writtenFolders = new List<string>();
        private Session session;
        private string sourceId;

        public Task<bool> GetIsRunningAsync()
        {
            lock (sync)
            {
                // True from a successful StartAsync until a StopAsync has taken the session out.
                return Task.FromResult(session != null);
            }
        }

        /// <summary>
        /// The id the system subject of the report carries; the machine name when not set.
        /// </summary>
        public Task SetSourceIdAsync(string sourceId)
        {
            // Written without the lock and read only by the next StartAsync, so a change does not
            // reach a session that is already running.
            this.sourceId = sourceId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// False when a session is already running.
        /// </summary>
        public Task<bool> StartAsync(string sessionId, IReadOnlyList<Streamer> streamers, IReadOnlyList<Storer> storers, RecordingEngineSettings settings)
        {
            lock (sync)
            {
                if (session != null)
                {
                    return Task.FromResult(false);
                }

                // A null settings object gives the defaults, and a null source id gives the
                // machine name as the system subject's id.
                session = new Session(sessionId, settings ?? new RecordingEngineSettings(), sourceId ?? Environment.MachineName);
                foreach (var storer in storers)
                {
                    // A storer whose folder fails to open stays in the list with its Error set. It
                    // then appears in the report with code 220, and streams aimed at it record
                    // nothing.
                    var storage = new StorageWriter(storer, "aiv_" + sessionId, session.Settings.WriteQueueCapacity);
                    if (storage.Open())
                    {
                        writtenFolders.Add(storage.Folder);
                    }

                    session.Storages.Add(storage);
                }

                var index = 0;
                foreach (var streamer in streamers)
                {
                    // When no storer has the target id, storage is null and the recorder gets no
                    // file, so every video frame it receives counts as dropped. When ids repeat,
                    // the first storer wins.
                    var storage = session.Storages.FirstOrDefault(s => s.Storer.Id == streamer.TargetStorerId);
                    // The running index keeps names distinct even when two ids reduce to the same
                    // text. For example, streamer 1 with id "AB:cam 1" gets the file name
                    // "1_AB_cam_1".
                    var fileName = (++index).ToString(CultureInfo.InvariantCulture) + "_" + string.Concat(streamer.Id.Select(c => char.IsLetterOrDigit(c) ? c : '_'));
                    session.Streams.Add(new StreamRecorder(streamer, storage, fileName));
                }

                // Called only after both lists are filled, because Start snapshots Streams into
                // tasks.
                session.Start();
                Log.Info($"Recording session {sessionId} started: {streamers.Count} stream(s) into {storers.Count} storage(s)");
                return Task.FromResult(true);
            }
        }

        /// <summary>
        /// Stops the session and returns its monitor report; null when none runs.
        /// </summary>
        public async Task<string> StopAsync()
        {
            Session stopping;
            lock (sync)
            {
                // Taking the session out under the lock means only one caller of concurrent stops
                // gets it; the others get null.
                stopping = session;
                session = null;
            }

            if (stopping == null)
            {
                return null;
            }

            // Awaited outside the lock because it waits for streams to end. A new StartAsync may
            // begin meanwhile, since session is already null.
            var report = await stopping.StopAsync();
            Log.Info($"Recording session {stopping.Id} stopped");
            var serializer = new XmlSerializer(typeof(Report));
            using var writer = new StringWriter(CultureInfo.InvariantCulture);
            serializer.Serialize(writer, report);
            return writer.ToString();
        }

        /// <summary>
        /// Removes the recordings this engine wrote.
        /// </summary>
        public Task CleanUpAsync()
        {
            lock (sync)
            {
                // Folders that were already removed are skipped; the rest are deleted recursively
                // with their MP4 files.
                foreach (var folder in writtenFolders.Where(Directory.Exists))
                {
                    Directory.Delete(folder, true);
                }

                writtenFolders.Clear();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// One run of the engine: its streams, storages and the sampling of their measures.
        /// </summary>
        private class Session
        {
            /// <summary>
            /// One token stops every stream task and the sampling loop together.
            /// </summary>
            private readonly CancellationTokenSource stop = new CancellationTokenSource();
            /// <summary>
            /// Keyed first by the owner object (a StreamRecorder, a StorageWriter, or this Session
            /// for system measures), then by measure id.
            /// </summary>
            private readonly Dictionary<object, Dictionary<string, Measure>> measures = new Dictionary<object, Dictionary<string, Measure>>();
            /// <summary>
            /// Supplies the second stamps of the samples and the test duration.
            /// </summary>
            private readonly Stopwatch clock = new Stopwatch();
            private readonly string systemId;
            private readonly Process process = Process.GetCurrentProcess();
            private DateTime startTime;
            private Task sampling = Task.CompletedTask;
            private List<Task> streaming = new List<Task>();

            public Session(string id, RecordingEngineSettings settings, string systemId)
            {
                Id = id;
                Settings = settings;
                this.systemId = systemId;
            }

            public string Id { get; }

            public RecordingEngineSettings Settings { get; }

            public List<StorageWriter> Storages { get; } = new List<StorageWriter>();

            public List<StreamRecorder> Streams { get; } = new List<StreamRecorder>();

            public void Start()
            {
                startTime = DateTime.Now;
                clock.Start();
                // Each recorder's RunAsync runs on the thread pool and stops either when the token
                // is cancelled or when its stream ends.
                streaming = Streams.Select(s => Task.Run(() => s.RunAsync(Settings.ConnectTimeout, stop.Token))).ToList();
                sampling = Task.Run(SampleAsync);
            }

            public async Task<Report> StopAsync()
            {
                stop.Cancel();
                var stopped = Task.WhenAll(streaming.Append(sampling));
                // The wait is bounded by ConnectTimeout. If it runs out, the report is built from
                // the counters as they stand.
                if (await Task.WhenAny(stopped, Task.Delay(Settings.ConnectTimeout)) != stopped)
                {
                    Log.Warn($"Recording session {Id}: a stream did not stop within {Settings.ConnectTimeout}");
                }

                clock.Stop();
                // Writers whose Open failed never started a writer task. The others drain their
                // queues and close their files before the report is built.
                foreach (var storage in Storages.Where(s => s.Error == null))
                {
                    await storage.StopAsync();
                }

                // Subjects are ordered with streams first, then storages, then the single system
                // subject.
                var subjects = Streams.Select(StreamSubject).Concat(Storages.Select(StorageSubject)).Append(SystemSubject()).ToArray();
                return new Report
                {
                    ReportId = Id,
                    Test = new[]
                    {
                        new Test
                        {
                            Id = Id,
                            Type = "Recording",
                            StartTime = startTime,
                            Duration = Math.Round(clock.Elapsed.TotalSeconds, 1),
                            Result = subjects.Any(s => s.Error?.Length > 0) ? TestResult.NotPassed : TestResult.Passed,
                            Subjects = subjects,
                        },
                    },
                };
            }

            private async Task SampleAsync()
            {
                // Starts empty, so each owner's first rate is measured from zero bytes.
                var lastBytes = new Dictionary<object, long>();
                var lastCpu = process.TotalProcessorTime;
                var lastTime = clock.Elapsed;
                try
                {
                    while (true)
                    {
                        // Cancelling the token makes the delay throw OperationCanceledException,
                        // which ends the loop quietly.
                        await Task.Delay(Settings.SampleInterval, stop.Token);
                        var now = clock.Elapsed;
                        // Rates are divided by the time that actually passed rather than the set
                        // interval, so a late wake-up does not inflate them.
                        var seconds = (now - lastTime).TotalSeconds;
                        // The sample's second on the session clock; for example, 3.4 s elapsed is
                        // stamped 3.
                        var t = (int)Math.Round(now.TotalSeconds);
                        lastTime = now;

                        foreach (var stream in Streams)
                        {
                            var bytes = stream.ReceivedBytes;
                            Sample(stream, "received_frames", "frames", t, stream.ReceivedFrames);
                            // The byte difference since the last sample is turned into bits per
                            // second. For example, 250000 new bytes over 1 s gives 2000000 bps.
                            Sample(stream, "receive_rate", "bps", t, (float)((bytes - lastBytes.GetValueOrDefault(stream)) * 8 / seconds));
                            Sample(stream, "storage_buffer_usage", "%", t, BufferUsage(stream));
                            var (expected, missing) = stream.CountMissing();
                            Sample(stream, "missing_frames", "frames", t, missing);
                            // For example, 5 missing frames out of 250 expected gives 2 percent;
                            // no expected frames gives 0.
                            Sample(stream, "frame_loss", "%", t, expected == 0 ? 0 : (float)(missing * 100.0 / expected));
                            lastBytes[stream] = bytes;
                        }

                        foreach (var storage in Storages.Where(s => s.Error == null))
                        {
                            var bytes = storage.BytesWritten;
                            Sample(storage, "write_rate", "bps", t, (float)((bytes - lastBytes.GetValueOrDefault(storage)) * 8 / seconds));
                            Sample(storage, "write_queue_length", "frames", t, storage.QueueLength);
                            lastBytes[storage] = bytes;
                        }

                        process.Refresh();
                        var cpu = process.TotalProcessorTime;
                        // CPU time is spread over all processors and capped at 100. For example,
                        // 0.5 s of CPU over 1 s on 4 processors gives 12.5 percent.
                        Sample(this, "processor_time", "%", t, (float)Math.Min(100, (cpu - lastCpu).TotalSeconds * 100 / (seconds * Environment.ProcessorCount)));
                        lastCpu = cpu;
                        Sample(this, "used_physical_memory", "%", t, UsedPhysicalMemoryPercent());
                    }
                }
                catch (OperationCanceledException)
                {
                }
            }

            /// <summary>
            /// The machine's used share of its physical memory: from /proc/meminfo where there is
            /// one, else the memory load the runtime last saw.
            /// </summary>
            private static float UsedPhysicalMemoryPercent()
            {
                // Where the file exists, its counters describe the whole machine rather than this
                // process.
                if (File.Exists("/proc/meminfo"))
                {
                    // A line such as "MemTotal:   16384 kB" becomes the pair MemTotal and 16384.
                    // Lines that do not split into exactly two parts at a colon are skipped.
                    var kilobytes = File.ReadLines("/proc/meminfo").Select(l => l.Split(':')).Where(p => p.Length == 2)
                        .ToDictionary(p => p[0], p => double.Parse(p[1].Trim().Split(' ')[0], CultureInfo.InvariantCulture));
                    // For example, MemTotal 16000 with MemAvailable 4000 gives 75 percent.
                    return (float)(100 * (1 - kilobytes["MemAvailable"] / kilobytes["MemTotal"]));
                }

                var memory = GC.GetGCMemoryInfo();
                return memory.TotalAvailableMemoryBytes == 0 ? 0 : (float)(memory.MemoryLoadBytes * 100.0 / memory.TotalAvailableMemoryBytes);
            }

            /// <summary>
            /// The share of the stream's buffer (PreBuffer seconds of frames) that its frames
            /// waiting to be written fill.
            /// </summary>
            private static float BufferUsage(StreamRecorder stream)
            {
                // Capacity is PreBuffer seconds of frames, assuming 25 fps when no rate was asked
                // for, and never less than one frame. For example, PreBuffer 2 with no fps gives
                // 50 frames, so 10 waiting frames read as 20 percent.
                var capacity = Math.Max(1, stream.Streamer.PreBuffer * (stream.Fps > 0 ? stream.Fps : 25));
                return (float)Math.Min(100, stream.WaitingFrames * 100 / capacity);
            }

            private void Sample(object owner, string id, string unit, int second, float value)
            {
                if (!measures.TryGetValue(owner, out var ofOwner))
                {
                    // Series are created on their first sample, so an owner that is never sampled
                    // has no entry.
                    measures[owner] = ofOwner = new Dictionary<string, Measure>();
                }

                if (!ofOwner.TryGetValue(id, out var measure))
                {
                    ofOwner[id] = measure = new Measure(id, unit);
                }

                measure.Add(second, value);
            }

            private Measure Get(object owner, string id, string unit)
            {
                // An empty series is returned when nothing was sampled, for example when the run
                // was shorter than one interval, so the report still lists the measure.
                return measures.TryGetValue(owner, out var ofOwner) && ofOwner.TryGetValue(id, out var measure) ? measure : new Measure(id, unit);
            }

            private Subject StreamSubject(StreamRecorder stream)
            {
                var (expected, missing) = stream.CountMissing();
                // A stream with no video frames is reported as 100 percent loss here, whereas the
                // sampling recorded 0 for it.
                var frameLoss = expected == 0 ? 100f : (float)(missing * 100.0 / expected);
                var errors = new List<Error>();
                var host = stream.Streamer.Url.Host + ":" + stream.Streamer.Url.Port.ToString(CultureInfo.InvariantCulture);
                // Only one error is given: "no stream" takes precedence over "broke off", and
                // Failure supplies the reason when the recorder has one.
                if (stream.ReceivedFrames == 0)
                {
                    errors.Add(new Error { ErrorCode = NoStreamFromDevice, Description = $"No stream from {host}: {stream.Failure ?? "no frames within the run"}" });
                }
                else if (stream.Failure != null)
                {
                    errors.Add(new Error { ErrorCode = StreamBrokenOff, Description = $"The stream from {host} broke off: {stream.Failure}" });
                }

                var missingFrames = Get(stream, "missing_frames", "frames");
                var receiveRate = Get(stream, "receive_rate", "bps");
                var bufferUsage = Get(stream, "storage_buffer_usage", "%");
                // Frame counts and loss use the final values, receive rate uses the average of its
                // samples, and buffer usage uses the maximum.
                return new Subject
                {
                    Type = "Stream",
                    Id = stream.Streamer.Id,
                    Measurable = new[]
                    {
                        Get(stream, "received_frames", "frames").ToMeasurable(stream.ReceivedFrames),
                        missingFrames.ToMeasurable(missing),
                        Get(stream, "frame_loss", "%").ToMeasurable((float)Math.Round(frameLoss, 2)),
                        receiveRate.ToMeasurable(receiveRate.Average),
                        bufferUsage.ToMeasurable(bufferUsage.Maximum),
                    },
                    Error = errors.Count > 0 ? errors.ToArray() : null,
                };
            }

            private Subject StorageSubject(StorageWriter storage)
            {
                if (storage.Error != null)
                {
                    // A storage that could not be written reports only its error, with no
                    // measures.
                    return new Subject
                    {
                        Type = "Storage",
                        Id = storage.Storer.Id,
                        Error = new[] { new Error { ErrorCode = StorageNotWritable, Description = $"Storage {storage.Storer.Id} at {storage.Storer.Directory} is not writable: {storage.Error}" } },
                    };
                }

                var writeRate = Get(storage, "write_rate", "bps");
                var queueLength = Get(storage, "write_queue_length", "frames");
                return new Subject
                {
                    Type = "Storage",
                    Id = storage.Storer.Id,
                    Measurable = new[] { writeRate.ToMeasurable(writeRate.Average), queueLength.ToMeasurable(queueLength.Average) },
                };
            }

            private Subject SystemSubject()
            {
                var processorTime = Get(this, "processor_time", "%");
                var usedMemory = Get(this, "used_physical_memory", "%");
                // Refreshed so the virtual memory size below is current at the end of the run.
                process.Refresh();
                return new Subject
                {
                    Type = "System",
                    Id = systemId,
                    Info = new[]
                    {
                        new InformativeProperty { Name = "physical_memory", Value = (GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / 1024).ToString(CultureInfo.InvariantCulture) },
                        new InformativeProperty { Name = "virtual_memory", Value = (process.VirtualMemorySize64 / 1024).ToString(CultureInfo.InvariantCulture) },
                    },
                    Measurable = new[] { processorTime.ToMeasurable(processorTime.Maximum), usedMemory.ToMeasurable(usedMemory.Maximum) },
                };
            }
        }
    }
}
