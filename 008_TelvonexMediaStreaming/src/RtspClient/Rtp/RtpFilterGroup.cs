/*
 * Builds one RTP pipeline per payload description of an RTSP stream, and all of them share one
 * InitializationDataWriter that writes to the target filter. Start hooks each payload group's
 * RtpSessionClosed event and then starts that group. Once every group reports its session closed,
 * one background thread calls EndStreaming on the server connector. Stop unhooks those events and
 * sets isStopped under syncRoot, stops each payload group, then waits for that thread if it
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming.Codecs.Av1.Obu;
using Telvonex.MediaStreaming.TimeMapping;

namespace Telvonex.MediaStreaming.RtspClient.Rtp
{
   internal class RtpFilterGroup : IDisposable
   {
      private readonly ILog log = Log.Create();

      private static readonly TimeSpan ThreadWaitTimeout = TimeSpan.FromMinutes(1);
      /// <summary>
      /// Guards isStopped and endStreamingThread, which both Stop and the session-closed handler
      /// use.
      /// </summary>
      private readonly object syncRoot = new();
      private readonly IRtspServerConnector serverConnector;
      private readonly IReadOnlyList<RtpPayloadFilterGroup> rtpPayloadFilterGroups;

      private bool isDisposed;

      private Thread endStreamingThread;
      private bool isStopped;

      private RtpFilterGroup(IRtspServerConnector serverConnector, IReadOnlyList<RtpPayloadFilterGroup> rtpPayloadFilterGroups)
      {
         log.Debug("Constructing");

         this.serverConnector = serverConnector;
         this.rtpPayloadFilterGroups = rtpPayloadFilterGroups;
      }

      public static RtpFilterGroup Create(IEnumerable<RtpPayloadDescription> rtpPayloadDescriptions,
         IRtspServerConnector serverConnector, IRtspStreamParser rtspStreamParser, IWriteFilter<MediaFrame> targetFilter,
         RtpSessionConfiguration rtpSessionConfiguration, ITimeSource timeSource,
         RtspTransportConfiguration rtspTransportConfiguration, MediaTimeMappingUpdated mediaTimeMappingUpdated = null)
      {
         // Media type providers are deferred as factories, so TelvonexMediaTypeProvider is read only
         // when the writer invokes them.
         var mediaTypeProviders = rtpPayloadDescriptions.Select(GetMediaTypeProvider).ToArray();
         // At most one description may carry a transformation matrix: more than one makes
         // SingleOrDefault throw InvalidOperationException, and none passes both matrices as null.
         var videoTransformation = rtpPayloadDescriptions.SingleOrDefault(d => d.TransformationMatrix != null);

         // A single writer is shared by every payload group, so initialization data for all
         // payloads reaches targetFilter through it.
         var initializationWriter = new InitializationDataWriter(mediaTypeProviders, videoTransformation?.TransformationMatrix,
            videoTransformation?.VideoSensorTransformationMatrix, TypeResolver.Resolve<IObuElementService>())
         {
            Output = targetFilter
         };

         var payloadFilterGroups = new List<RtpPayloadFilterGroup>();
         foreach (var rtpPayloadDescription in rtpPayloadDescriptions)
         {
            // The resolution callback captures this iteration's description, so each group reports
            // resolutions to its own media type provider.
            var payloadFilterGroup = RtpPayloadFilterGroup.Create(rtpPayloadDescription, serverConnector, rtspStreamParser,
               initializationWriter, rtpSessionConfiguration, timeSource, rtspTransportConfiguration, mediaTimeMappingUpdated,
               resolution => rtpPayloadDescription.TelvonexMediaTypeProvider.ProvideVideoResolution(resolution));
            payloadFilterGroups.Add(payloadFilterGroup);
         }

         return new RtpFilterGroup(serverConnector, payloadFilterGroups);
      }

      public void Start()
      {
         log.Debug("Start");
         foreach (var filterGroup in rtpPayloadFilterGroups)
         {
            // The handler is subscribed before the group starts, so a session that closes right
            // after starting is still seen.
            filterGroup.RtpSessionClosed += PayloadFilterGroupRtpSessionClosed;
            filterGroup.Start();
         }
      }

      public void Stop()
      {
         log.Debug("Stop");
         Thread localEndStreamingThread;
         // isStopped is set and endStreamingThread is read under the handler's lock. After this
         // block no new end-streaming thread can be created, so the local copy is the only thread
         // to wait for.
         lock (syncRoot)
         {
            UnregisterFilterGroupEventHandlers();
            isStopped = true;
            localEndStreamingThread = endStreamingThread;
         }

         foreach (var payloadFilterGroup in rtpPayloadFilterGroups)
         {
            payloadFilterGroup.Stop();
         }

         if (localEndStreamingThread != null)
         {
            // Join returns false if the thread is still running after ThreadWaitTimeout (one
            // minute), and that result is passed to Asserter.Requires.
            Asserter.Requires(localEndStreamingThread.Join(ThreadWaitTimeout));
         }
      }

      [SuppressMessage("Maintainability", "CA1061:Do not hide base class methods.")]
      public void Dispose()
      {
         Dispose(true);
         GC.SuppressFinalize(this);
      }

      protected virtual void Dispose(bool disposing)
      {
         // Payload groups are disposed only on the first call with disposing true. isDisposed is
         // set on every call, so later calls do nothing.
         if (isDisposed == false)
         {
            if (disposing == true)
            {
               this.log.Debug("Disposing");
               foreach (var payloadFilterGroup in rtpPayloadFilterGroups)
               {
                  payloadFilterGroup.Dispose();
               }
            }
         }

         isDisposed = true;
      }

      private static Tuple<MajorFormat, Func<ITelvonexMediaTypeProvider>> GetMediaTypeProvider(RtpPayloadDescription description)
      {
         // The lambda reads the description's TelvonexMediaTypeProvider each time it is invoked,
         // not when the tuple is built.
         return Tuple.Create<MajorFormat, Func<ITelvonexMediaTypeProvider>>(description.RtpPacketizationDescription.MajorFormat,
            () => description.TelvonexMediaTypeProvider);
      }

      private void UnregisterFilterGroupEventHandlers()
      {
         foreach (var payloadFilterGroup in rtpPayloadFilterGroups)
         {
            payloadFilterGroup.RtpSessionClosed -= PayloadFilterGroupRtpSessionClosed;
         }
      }

      private void PayloadFilterGroupRtpSessionClosed(object? sender, EventArgs e)
      {
         lock (syncRoot)
         {
            if (isStopped == false)
            {
               // This check runs on every close event. With three groups, the first two closes
               // still find an open session, and only the third finds all of them closed.
               bool rtpSessionsClosed = rtpPayloadFilterGroups.All(filterGroup => filterGroup.IsRtpSessionClosed);
               if (rtpSessionsClosed)
               {
                  log.Info("All RTP sessions closed");
                  // The null check limits EndStreaming to one call even if more close events
                  // arrive.
                  if (endStreamingThread == null)
                  {
                     endStreamingThread = new Thread(EndStreamingThread);
                     // ManagedThreadId is read from the new Thread object before Start, giving a
                     // name such as "12_EndStreaming".
                     endStreamingThread.Name = endStreamingThread.ManagedThreadId + "_EndStreaming";
                     endStreamingThread.IsBackground = true;
                     endStreamingThread.Start();
                  }
               }
            }
         }
      }

      private void EndStreamingThread()
      {
         // Runs outside syncRoot and off the thread that raised the close event.
         serverConnector.EndStreaming();
         log.Debug("Thread end");
      }
   }
}
